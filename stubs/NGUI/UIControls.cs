// Stand-in for NGUI: UIWidgetContainer, UIProgressBar (with its change handler), UISlider, UIButtonColor, UIButton, UIScrollView.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] float mValue = 1f;
	// the change handler: functionName on eventReceiver, called once at Start and whenever the value changes after it
	public GameObject eventReceiver;
	public string functionName;
	bool mStarted;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (mStarted) Notify();
		}
	}

	void Start()
	{
		mStarted = true;
		Notify();
	}

	void Notify()
	{
		if (eventReceiver != null && isActiveAndEnabled) eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : UIProgressBar { }

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	[SerializeField] Color mDefaultColor = Color.white;

	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}

public class UIButton : UIButtonColor { }

public class UIScrollView : MonoBehaviour
{
	public float scrollWheelFactor = 0.25f;
	public float scrollUnit = 60f;

	public void Scroll(float delta)
	{
		if (enabled) transform.localPosition -= new Vector3(0f, delta * scrollWheelFactor * scrollUnit, 0f);
	}
}
