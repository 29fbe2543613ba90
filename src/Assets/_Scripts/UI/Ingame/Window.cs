/*
 * Base for animated menu windows. Show and Close only set the state and fActTime (1 to slide in, 0
 * to slide out) and remember which window opens next; subclasses move the panels in Update.
 */
using UnityEngine;

public class Window : MonoBehaviour {
    protected enum State
    {
        Act_None,
        Act_Show,
        Act_Close,
    }

    public enum Main
    {
        None,
        Mission,
        Ready,
        Store,
        MapSelect,
        Upgrade,
        terms,
    }

    protected State state;
    protected float fActTime;
    protected Window.Main ShowWnd;

    public virtual void Show()
    {
        state = State.Act_Show;
        fActTime = 1;
    }
    public virtual void Close(Window.Main ShowWnd)
    {
        state = State.Act_Close;
        fActTime = 0;
        this.ShowWnd = ShowWnd;
    }
}
