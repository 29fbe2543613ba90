// Stand-in for EZ GUI's controls (UIButton, UIProgressBar, UISlider, SpriteText, UIScrollList, UIListItemContainer,
// IUIObject, POINTER_INFO, the input/value delegates). Controls keep their state; touches come through UIManager.Tap/Slide.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public interface IUIListObject : IUIObject
{
	int Index { get; set; }
}

public partial struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, TAP, DRAG }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

public partial class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	protected bool m_controlIsEnabled = true;
	protected EZInputDelegate inputDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled) return;
		if (inputDelegate != null) inputDelegate(ref ptr);
	}
}

public partial class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, ACTIVE, DISABLED }

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	CONTROL_STATE m_ctrlState;

	public CONTROL_STATE controlState { get { return m_ctrlState; } }

	public override bool controlIsEnabled
	{
		set
		{
			m_controlIsEnabled = value;
			if (!value) m_ctrlState = CONTROL_STATE.DISABLED;
			else if (m_ctrlState == CONTROL_STATE.DISABLED) m_ctrlState = CONTROL_STATE.NORMAL;
		}
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		m_controlIsEnabled = s != CONTROL_STATE.DISABLED;
	}

	// The delegate runs first (it may rewrite ptr.evt); the method, found by name (private ones too), is invoked as EZ GUI
	// does (MonoBehaviour.Invoke, no delay): it runs after this frame's Updates, before the scene changes at its end.
	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled) return;
		base.OnInput(ref ptr);
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP || scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke)) return;
		MethodInfo m = null;
		for (System.Type t = scriptWithMethodToInvoke.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		if (m == null)
		{
			Debug.LogError("UIButton: " + scriptWithMethodToInvoke.GetType().Name + " has no method " + methodToInvoke);
			return;
		}
		scriptWithMethodToInvoke.Invoke(methodToInvoke, 0f);
	}
}

public partial class UIProgressBar : AutoSpriteControlBase
{
	float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public partial class UISlider : AutoSpriteControlBase
{
	public float defaultValue;
	float m_value;
	EZValueChangedDelegate changeDelegate;

	public override void Start()
	{
		if (!started) m_value = Mathf.Clamp01(defaultValue);
		base.Start();
	}

	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = Mathf.Clamp01(value);
			if (changeDelegate != null) changeDelegate(this);
		}
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
}

public partial class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}
}

public partial class UIListItemContainer : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }

	// Nothing to rescan: the stand-in keeps no per-child render state.
	public void ScanChildren() { }
}

public partial class UIScrollList : MonoBehaviour
{
	List<IUIListObject> items = new List<IUIListObject>();

	public float ScrollPosition { get; set; }
	public int Count { get { return items.Count; } }

	// Clones the prefab into the list's view; its UIListItemContainer (added if the prefab has none) is the list item.
	public IUIListObject CreateItem(GameObject prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.SetActiveRecursively(gameObject.active);
		UIListItemContainer item = go.GetComponent<UIListItemContainer>();
		if (item == null) item = go.AddComponent<UIListItemContainer>();
		items.Add(item);
		PositionItems();
		return item;
	}

	public void PositionItems()
	{
		for (int i = 0; i < items.Count; i++) items[i].Index = i;
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
			foreach (IUIListObject item in items) Destroy(item.gameObject);
		items.Clear();
		ScrollPosition = 0f;
	}
}

public partial class UIManager : MonoBehaviour
{
	static UIManager s_instance;
	public float rayDepth = Mathf.Infinity;
	public LayerMask rayMask = -1;

	public static UIManager instance
	{
		get
		{
			if (s_instance == null) s_instance = (UIManager)FindObjectOfType(typeof(UIManager));
			if (s_instance == null) s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	// Host/tests: a touch on the control of go: PRESS then TAP to its input delegates (and a UIButton's methodToInvoke).
	public static bool Tap(GameObject go)
	{
		AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
		if (c == null || !c.controlIsEnabled || !go.active) return false;
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.targetObj = c;
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		c.OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		c.OnInput(ref ptr);
		return true;
	}

	// Host/tests: moves the UISlider of go to value (its value-changed delegate runs).
	public static bool Slide(GameObject go, float value)
	{
		UISlider s = go.GetComponent<UISlider>();
		if (s == null || !s.controlIsEnabled || !go.active) return false;
		s.Value = value;
		return true;
	}
}
