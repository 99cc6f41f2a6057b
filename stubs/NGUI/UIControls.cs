// Stand-in for NGUI: UIWidgetContainer, UIProgressBar, UISlider, UIButtonColor, UIButton, UIScrollView.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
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
