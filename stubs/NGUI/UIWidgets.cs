// Stand-in for NGUI: UIRect, UIWidget, UILabel, UIBasicSprite, UISprite.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			// This stub prints every text change, as it does for sprite names below; NGUI's
			// widgets do not log.
			EngineHost.Print("[label] " + gameObject.name + ": " + value);
		}
	}
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			EngineHost.Print("[sprite] " + gameObject.name + ": " + value);
		}
	}
}
