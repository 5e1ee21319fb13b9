/*
 * Cycles game speed on each click, from one times to two, to three, and back to one. Only the
 * sprite for the current speed is shown. The UInGUI manager is notified, and then a static event
 * is raised carrying the speed both as the enum and as a float. The three sprites are registered
 * with the manager as pause-button widgets at Awake, which also runs in the editor because of
 * ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FastForwardButton : MonoBehaviour
{
    public static event System.Action<FastForwardSpeed, float> OnFastForwardSpeedChanged;
    /// <summary>
    /// Raising an event with no subscribers would throw, hence the null check.
    /// </summary>
    private static void OnFastForwardSpeedChangedEvent(FastForwardSpeed a_NewSpeed, float a_NewSpeedFloat)
    {
        if (OnFastForwardSpeedChanged != null)
        {
            OnFastForwardSpeedChanged(a_NewSpeed, a_NewSpeedFloat);
        }
    }

    public UInGUI m_UINGuiManager;
    public UISprite m_Speedx1;
    public UISprite m_Speedx2;
    public UISprite m_Speedx3;

    private FastForwardSpeed m_CurrentSpeed = FastForwardSpeed.OneTimes;
    public FastForwardSpeed CurrentSpeed
    {
        get
        {
            return m_CurrentSpeed;
        }
    }

    public float CurrentSpeedFloat
    {
        get
        {
            // The float is the enum's underlying integer value, so the multiplier reported depends
            // entirely on how FastForwardSpeed numbers its members.
            int speedInt = (int)CurrentSpeed;
            float speedFloat = (float)speedInt;
            return speedFloat;
        }
    }

    private void Awake()
    {
        m_UINGuiManager.RegisterNewPauseButtonWidget(m_Speedx1);
        m_UINGuiManager.RegisterNewPauseButtonWidget(m_Speedx2);
        m_UINGuiManager.RegisterNewPauseButtonWidget(m_Speedx3);
    }

    void OnClick()
    {
        ToggleFastForwardSpeed();
    }

    private void ToggleFastForwardSpeed()
    {
        if (m_CurrentSpeed == FastForwardSpeed.OneTimes)
        {
            SetFastForwardSpeed(FastForwardSpeed.TwoTimes);
        }
        else if (m_CurrentSpeed == FastForwardSpeed.TwoTimes)
        {
            SetFastForwardSpeed(FastForwardSpeed.ThreeTimes);
        }
        else
        {
            // Any speed other than OneTimes or TwoTimes, including ThreeTimes, wraps back to
            // OneTimes.
            SetFastForwardSpeed(FastForwardSpeed.OneTimes);
        }
    }

    private void SetFastForwardSpeed(FastForwardSpeed a_Speed)
    {
        m_CurrentSpeed = a_Speed;

        // All three are hidden first and then at most one is shown. A value outside the three
        // cases leaves every sprite hidden.
        m_Speedx1.gameObject.SetActive(false);
        m_Speedx2.gameObject.SetActive(false);
        m_Speedx3.gameObject.SetActive(false);

        if (m_CurrentSpeed == FastForwardSpeed.OneTimes)
        {
            m_Speedx1.gameObject.SetActive(true);
        }
        else if (m_CurrentSpeed == FastForwardSpeed.TwoTimes)
        {
            m_Speedx2.gameObject.SetActive(true);
        }
        else if (m_CurrentSpeed == FastForwardSpeed.ThreeTimes)
        {
            m_Speedx3.gameObject.SetActive(true);
        }

        // The manager is notified before event subscribers see the new speed.
        m_UINGuiManager.OnFFButton();

        OnFastForwardSpeedChangedEvent(CurrentSpeed, CurrentSpeedFloat);
    }
}
