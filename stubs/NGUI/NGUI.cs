// Stand-in for the NGUI plug-in (labels, sliders, sprites, panels, popup list and tweens), with only
// the members the game calls. Nothing is drawn; a tween jumps at once to the state it plays toward.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UISprite : MonoBehaviour
{
}

public class UI2DSprite : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public void Execute()
	{
		callback();
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string current;

	// A new value runs onChange.
	public string value
	{
		get { return current; }
		set
		{
			if (current == value)
				return;
			current = value;
			foreach (EventDelegate d in onChange.ToArray())
				d.Execute();
		}
	}
}

public static class NGUITools
{
	/// <summary>The world points at the middle of the camera's left, top, right and bottom edges.</summary>
	public static Vector3[] GetSides(Camera cam)
	{
		Vector3 c = cam.transform.position;
		float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
		return new[] { new Vector3(c.x - w, c.y, 0), new Vector3(c.x, c.y + h, 0), new Vector3(c.x + w, c.y, 0), new Vector3(c.x, c.y - h, 0) };
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float delay;

	public void PlayForward()
	{
		Apply(true);
	}

	public void PlayReverse()
	{
		Apply(false);
	}

	public void ResetToBeginning()
	{
		Apply(false);
	}

	protected abstract void Apply(bool forward);
}

/// <summary>Sets the alpha of the UIPanel on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from, to = 1;

	protected override void Apply(bool forward)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel)
			panel.alpha = forward ? to : from;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Apply(bool forward)
	{
		transform.position = forward ? to : from;
	}
}

public class TweenTransform : UITweener
{
	public Transform from, to;

	protected override void Apply(bool forward)
	{
		Transform target = forward ? to : from;
		if (target)
			transform.position = target.position;
	}
}
