/*
 * Turns a drag gesture into a one-shot message. Each press resets the accumulated horizontal and
 * vertical drag. OnDrag then adds up the deltas until one of two things happens: a trigger
 * distance is reached, which sends the configured message to the target, or a disable distance is
 * reached. Either outcome blocks any further triggering until the next press.
 */
using UnityEngine;

public class CallFunctionOnSlide : MonoBehaviour
{
    public GameObject m_Target;
    public string m_FunctionToCall;
    /// <summary>
    /// A threshold of zero or less switches that axis off, so by default only a horizontal slide of
    /// 5 units fires.
    /// </summary>
    public float m_XDistanceRequired = 5f;
    public float m_YDistanceRequired = 0f;

    /// <summary>
    /// These are checked only after both trigger thresholds. A slide that reaches both kinds of
    /// distance in one delta therefore still fires.
    /// </summary>
    public float m_XDistanceDisable = 0f;
    public float m_YDistanceDisable = 5f;

    private float m_CurrentXDistance = 0f;
    private float m_CurrentYDistance = 0f;

    private bool m_Disabled = false;

    private void OnPress(bool a_Pressed)
    {
        m_Disabled = false;
        m_CurrentXDistance = 0f;
        m_CurrentYDistance = 0f;
    }

    private void OnDrag(Vector2 a_Delta)
    {
        if (!m_Disabled)
        {
            // Deltas are signed, so dragging back undoes progress: +3 then +3 gives 6 >= 5 and
            // fires, while +3 then -3 gives 0. Abs makes left and right count equally.
            m_CurrentXDistance += a_Delta.x;
            m_CurrentYDistance += a_Delta.y;

            // FIRST CHECK IF SHOULD BE CALLED BEFORE WE DISABLE
            if (m_XDistanceRequired > 0f && Mathf.Abs(m_CurrentXDistance) >= m_XDistanceRequired)
            {
                CallTargetFunction();
                // Set straight after the call so that one press fires at most once.
                m_Disabled = true;
            }
            else if (m_YDistanceRequired > 0f && Mathf.Abs(m_CurrentYDistance) >= m_YDistanceRequired)
            {
                CallTargetFunction();
                m_Disabled = true;
            }
            else if (m_XDistanceDisable > 0f && Mathf.Abs(m_CurrentXDistance) >= m_XDistanceDisable)
            {
                m_Disabled = true;
            }
            else if (m_YDistanceDisable > 0f && Mathf.Abs(m_CurrentYDistance) >= m_YDistanceDisable)
            {
                m_Disabled = true;
            }
        }
    }

    private void CallTargetFunction()
    {
        if (m_Target != null && !string.IsNullOrEmpty(m_FunctionToCall))
        {
            m_Target.SendMessage(m_FunctionToCall);
        }
    }
}
