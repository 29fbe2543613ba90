/*
 * Holds one scene-wide handle to the menu switcher and changes which menu window is active. Start
 * shows the top bar and opens the Mission window, or the Store if the static curForceWindow was
 * set first. Close passes the next window's value to the current window, which animates out and
 * then calls Show with it.
 */
using UnityEngine;

public class WindowManager : MonoBehaviour
{
    /// <summary>
    /// Start opens the Store for any value other than None.
    /// </summary>
    public static Window.Main curForceWindow = Window.Main.None;
    private static WindowManager _instance;
    public static WindowManager instance
    {
        get
        {
            // Searched for once and cached; stays null if the scene holds no WindowManager.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(WindowManager)) as WindowManager;
            }
            return _instance;
        }
    }

    public TopMenuWindow WndTop;
    public Window[] window;
    public Window currentWindow;
    public Window.Main curWnd;
    public Background background;

	// Use this for initialization
	void Start () {
        WndTop.Show();

        if (curForceWindow == Window.Main.None)
        {
            curWnd = Window.Main.Mission;
            currentWindow = window[0];
            currentWindow.Show();
        }
        else
        {
            curWnd = Window.Main.Store;
            currentWindow = window[2];
            currentWindow.Show();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(Window.Main Wnd)
    {
        if (Wnd == Window.Main.None)
            return;

        curWnd = Wnd;
        // The enum value minus one picks the slot: Mission (1) is window[0], Store (3) is
        // window[2], Upgrade (5) is window[4].
        currentWindow = window[(int)Wnd - 1];
        currentWindow.Show();
    }

    public void Close(Window.Main Wnd)
    {
        if (Wnd == Window.Main.None)
            return;

        currentWindow.Close(Wnd);
    }

    public Window.Main GetCurrentWindow()
    {
        return curWnd;
    }

    public Window GetWindow(Window.Main WndType)
    {
        return window[(int)WndType - 1];
    }
}
