// Replacement for NGUI 2.x's UITweener: while enabled, moves a 0..1 factor over duration (on real time unless told otherwise), then stops and calls onFinished.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	public float duration = 1f;
	public float delay = 0f;
	public bool ignoreTimeScale = true;

	bool mStarted = false;
	float mStartTime = 0f;
	float mTime = 0f;
	float mLastRealTime = 0f;
	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	float amountPerDelta
	{
		get { return (duration > 0f) ? 1f / duration : 1000f; }
	}

	void OnEnable()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? Mathf.Max(0f, now - mLastRealTime) : Time.deltaTime;
		mLastRealTime = now;
		mTime += delta;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = mTime + delay;
		}
		if (mTime < mStartTime) return;

		mFactor += mAmountPerDelta * delta;

		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);

			if (onFinished != null) onFinished(this);

			// Stay enabled if the callback turned the tween round.
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
		}
		else OnUpdate(mFactor, false);
	}

	// Plays the tween forward or backward from where its factor stands, counting its time from now.
	public void Play(bool forward)
	{
		mLastRealTime = Time.realtimeSinceStartup;
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
