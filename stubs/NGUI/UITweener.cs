// Stand-in for NGUI's UITweener: plays once from 0 to 1 over `duration` seconds of game time, then disables
// itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }
	public enum Style { Once }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public bool steeperCurves = false;
	public GameObject eventReceiver;
	float mFactor;

	void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		float v = mFactor;
		if (method == Method.EaseIn)
		{
			v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
			if (steeperCurves) v *= v;
		}
		else if (method == Method.EaseOut)
		{
			v = Mathf.Sin(0.5f * Mathf.PI * v);
			if (steeperCurves) { v = 1f - v; v = 1f - v * v; }
		}
		OnUpdate(v);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);
}
