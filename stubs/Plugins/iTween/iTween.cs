// Replacement for iTween: the ShakePosition, PunchScale and Stop calls, run as a component on the target that moves it over frames.
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind
	{
		ShakePosition,
		PunchScale,
	}

	Kind m_Kind;
	Vector3 m_Amount;
	Vector3 m_Start;
	float m_Time;
	bool m_IgnoreTimeScale;
	float m_Elapsed = 0f;
	float m_LastRealTime;
	bool m_Kicked = false;

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, amount, time, false, target.transform.localPosition);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time, bool ignoreTimeScale)
	{
		Launch(target, Kind.PunchScale, amount, time, ignoreTimeScale, target.transform.localScale);
	}

	// Ends every tween running on the target where it stands.
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Vector3 amount, float time, bool ignoreTimeScale, Vector3 start)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Amount = amount;
		tween.m_Time = time;
		tween.m_IgnoreTimeScale = ignoreTimeScale;
		tween.m_Start = start;
		tween.m_LastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		m_Elapsed += m_IgnoreTimeScale ? Mathf.Max(0f, now - m_LastRealTime) : Time.deltaTime;
		m_LastRealTime = now;

		float percentage = (m_Time > 0f) ? Mathf.Clamp01(m_Elapsed / m_Time) : 1f;

		if (percentage >= 1f)
		{
			Apply(1f);
			enabled = false;
			Destroy(this);
			return;
		}
		Apply(percentage);
	}

	void Apply(float percentage)
	{
		if (m_Kind == Kind.ShakePosition)
		{
			if (percentage >= 1f)
			{
				transform.localPosition = m_Start;
			}
			else if (!m_Kicked)
			{
				// iTween's first frame jumps by the full amount.
				m_Kicked = true;
				transform.localPosition = m_Start + m_Amount;
			}
			else
			{
				float diminish = 1f - percentage;
				transform.localPosition = m_Start + new Vector3(
					Random.Range(-m_Amount.x * diminish, m_Amount.x * diminish),
					Random.Range(-m_Amount.y * diminish, m_Amount.y * diminish),
					Random.Range(-m_Amount.z * diminish, m_Amount.z * diminish));
			}
		}
		else
		{
			transform.localScale = m_Start + new Vector3(Punch(m_Amount.x, percentage), Punch(m_Amount.y, percentage), Punch(m_Amount.z, percentage));
		}
	}

	// iTween's punch curve: an elastic swing of the given amplitude that dies away to 0 at the end.
	static float Punch(float amplitude, float value)
	{
		if (value <= 0f || value >= 1f) return 0f;
		float period = 0.3f;
		return amplitude * Mathf.Pow(2f, -10f * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
	}
}
