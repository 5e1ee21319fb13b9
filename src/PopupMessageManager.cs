/*
 * Shows a single popup dialog with a message and either one OK button or a Yes/No pair, driven
 * through static methods that forward to the one live instance. Awake records the dialogue box's
 * starting size, the body label's line width, and the vertical offsets of the text and buttons
 * from the box, then hides the object. _ShowPopup scales those recorded values by the ratio of the
 * requested size to the starting size. Button presses arrive through the public On...ButtonPressed
 * callbacks and are rebroadcast as static events. HidePopup clears all three events, so listeners
 * must subscribe again for every popup.
 */
using UnityEngine;

public class PopupMessageManager : MonoBehaviour
{
    public GameObject m_NoParent;
    public GameObject m_YesParent;
    public GameObject m_OKParent;

    public UILabel m_NoLabel;
    public UILabel m_YesLabel;
    public UILabel m_OKLabel;
    public UILabel m_BodyLabel;

    public UIDialogueBoxOptimised m_DialogueBox;

    public BoxCollider m_BoxCollider;

    public GameObject m_BlackFade;

    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own GameObject, so
    /// the static methods always reach the first one.
    /// </summary>
    private static PopupMessageManager m_Instance;

    public static event System.Action NoButtonPressed;
    public static event System.Action YesButtonPressed;
    public static event System.Action OKButtonPressed;

    private Vector2 m_OriginalSize;
    private float m_OriginalLineWidth;

    private float m_TextYOffset;
    private float m_ButtonsYOffset;

    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;

            // Baseline captured before any ShowPopup changes m_DialogueBoxScale; the ShowPopup
            // overload without a size passes this back in, and every later scale ratio divides by
            // it.
            m_OriginalSize = new Vector2(m_DialogueBox.m_DialogueBoxScale.x, m_DialogueBox.m_DialogueBoxScale.y);
            m_OriginalLineWidth = m_BodyLabel.lineWidth;

            // World-space Y distances from the box centre, later multiplied by the height ratio so
            // text and buttons keep their relative place when the box grows or shrinks.
            m_TextYOffset = m_BodyLabel.transform.position.y - m_DialogueBox.transform.position.y;
            m_ButtonsYOffset = m_OKParent.transform.position.y - m_DialogueBox.transform.position.y;

            // At rest the collider matches the box exactly; _ShowPopup resizes it on every show.
            m_BoxCollider.size = new Vector3(m_DialogueBox.m_DialogueBoxScale.x, m_DialogueBox.m_DialogueBoxScale.y, 0f);

            // Deactivates the whole GameObject, so the popup starts hidden and _IsPopupVisible
            // reports false until a ShowPopup call.
            _HidePopup();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region Events
    /// <summary>
    /// The null check avoids a NullReferenceException when no listener is subscribed; the same
    /// pattern repeats for Yes and OK.
    /// </summary>
    private static void NoButtonPressedEvent()
    {
        if (NoButtonPressed != null)
        {
            NoButtonPressed();
        }
    }

    private static void YesButtonPressedEvent()
    {
        if (YesButtonPressed != null)
        {
            YesButtonPressed();
        }
    }

    private static void OKButtonPressedEvent()
    {
        if (OKButtonPressed != null)
        {
            OKButtonPressed();
        }
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Public so the UI buttons can reach it; it only raises the static event and does not hide the
    /// popup itself.
    /// </summary>
    public void OnNoButtonPressed()
    {
        NoButtonPressedEvent();
    }

    public void OnYesButtonPressed()
    {
        YesButtonPressedEvent();
    }

    public void OnOKButtonPressed()
    {
        OKButtonPressedEvent();
    }
    #endregion

    #region Methods
    private void _ResetButtonText()
    {
        _SetNoButtonText(I18nManager.GetTranslatedString("No", TextCase.UpperCase));
        _SetYesButtonText(I18nManager.GetTranslatedString("Yes", TextCase.UpperCase));
        _SetOKButtonText(I18nManager.GetTranslatedString("ZZZZNewTag13-05-27.OK", TextCase.UpperCase));
    }

    private void _SetNoButtonText(string text)
    {
        m_NoLabel.text = text;
    }

    private void _SetYesButtonText(string text)
    {
        m_YesLabel.text = text;
    }

    private void _SetOKButtonText(string text)
    {
        m_OKLabel.text = text;
    }

    private void _SetBodyText(string text)
    {
        m_BodyLabel.text = text;
    }

    private void _ShowPopup(string a_Message, bool a_ShowOK, bool a_Blocking, Vector2 a_PopupSize, bool a_ShowBlackFade, bool a_ResetButtonText)
    {
        // Runs before the body and buttons are set, so custom button text from SetYesButtonText
        // and the others survives only when a_ResetButtonText is false.
        if (a_ResetButtonText)
        {
            _ResetButtonText();
        }

        gameObject.SetActive(true);

        _SetBodyText(a_Message);

        // Exactly one layout is active: OK alone, or Yes and No together.
        if (a_ShowOK)
        {
            m_OKParent.SetActive(true);
            m_YesParent.SetActive(false);
            m_NoParent.SetActive(false);
        }
        else
        {
            m_OKParent.SetActive(false);
            m_YesParent.SetActive(true);
            m_NoParent.SetActive(true);
        }

        m_DialogueBox.m_DialogueBoxScale = a_PopupSize;

        // The box's own layout is refreshed before the label and buttons are placed relative to
        // its new size.
        m_DialogueBox.UpdateDialogueBoxLayout();

        // Example: a 400-wide original and a 600-wide request give xScale 1.5, so a 300 line width
        // becomes 450 after rounding.
        float xScale = a_PopupSize.x / m_OriginalSize.x;
        float newLineWidth = m_OriginalLineWidth * xScale;
        m_BodyLabel.lineWidth = Mathf.RoundToInt(newLineWidth);

        // Example: a text offset of -50 with the height doubled puts the label 100 below the box
        // centre; X positions are left unchanged.
        float yScale = a_PopupSize.y / m_OriginalSize.y;

        Vector3 bodyLabelPosition = m_BodyLabel.transform.position;
        bodyLabelPosition.y = m_DialogueBox.transform.position.y + (m_TextYOffset * yScale);
        m_BodyLabel.transform.position = bodyLabelPosition;

        Vector3 yesParentPosition = m_YesParent.transform.position;
        yesParentPosition.y = m_DialogueBox.transform.position.y + (m_ButtonsYOffset * yScale);
        m_YesParent.transform.position = yesParentPosition;

        Vector3 noParentPosition = m_NoParent.transform.position;
        noParentPosition.y = m_DialogueBox.transform.position.y + (m_ButtonsYOffset * yScale);
        m_NoParent.transform.position = noParentPosition;

        Vector3 okParentPosition = m_OKParent.transform.position;
        okParentPosition.y = m_DialogueBox.transform.position.y + (m_ButtonsYOffset * yScale);
        m_OKParent.transform.position = okParentPosition;

        // A blocking popup gets a collider four times the box size on each axis, so it covers the
        // area around the box as well; a non-blocking one covers only the box.
        if (a_Blocking)
        {
            m_BoxCollider.size = new Vector3(m_DialogueBox.m_DialogueBoxScale.x * 4f, m_DialogueBox.m_DialogueBoxScale.y * 4f, 0f);
        }
        else
        {
            m_BoxCollider.size = new Vector3(m_DialogueBox.m_DialogueBoxScale.x, m_DialogueBox.m_DialogueBoxScale.y, 0f);
        }

        m_BlackFade.SetActive(a_ShowBlackFade);
    }

    private void _HidePopup()
    {
        gameObject.SetActive(false);
    }

    private bool _IsPopupVisible()
    {
        return gameObject.activeSelf;
    }
    #endregion

    #region Static methods
    public static void ResetButtonText()
    {
        if (m_Instance != null)
        {
            m_Instance._ResetButtonText();
        }
    }

    public static void SetNoButtonText(string text)
    {
        if (m_Instance != null)
        {
            m_Instance._SetNoButtonText(text);
        }
    }

    public static void SetYesButtonText(string text)
    {
        if (m_Instance != null)
        {
            m_Instance._SetYesButtonText(text);
        }
    }

    public static void SetOKButtonText(string text)
    {
        if (m_Instance != null)
        {
            m_Instance._SetOKButtonText(text);
        }
    }

    public static void SetBodyText(string text)
    {
        if (m_Instance != null)
        {
            m_Instance._SetBodyText(text);
        }
    }

    /// <summary>
    /// With the defaults this shows a Yes/No popup at the original size, blocking, with the black
    /// fade and freshly translated button text.
    /// </summary>
    public static void ShowPopup(string a_Message, bool a_ShowOK = false, bool a_Blocking = true, bool a_ShowBlackFade = true, bool a_ResetButtonText = true)
    {
        if (m_Instance != null)
        {
            m_Instance._ShowPopup(a_Message, a_ShowOK, a_Blocking, m_Instance.m_OriginalSize, a_ShowBlackFade, a_ResetButtonText);
        }
    }

    public static void ShowPopup(string a_Message, bool a_ShowOK, bool a_Blocking, Vector2 a_PopupSize, bool a_ShowBlackFade = true, bool a_ResetButtonText = true)
    {
        if (m_Instance != null)
        {
            m_Instance._ShowPopup(a_Message, a_ShowOK, a_Blocking, a_PopupSize, a_ShowBlackFade, a_ResetButtonText);
        }
    }

    /// <summary>
    /// The events are cleared even when no instance exists, so any subscriber registered for the
    /// dismissed popup stops receiving presses.
    /// </summary>
    public static void HidePopup()
    {
        YesButtonPressed = null;
        NoButtonPressed = null;
        OKButtonPressed = null;

        if (m_Instance != null)
        {
            m_Instance._HidePopup();
        }
    }

    /// <summary>
    /// Returns false when no instance exists, the same result as a hidden popup.
    /// </summary>
    public static bool IsPopupVisible()
    {
        if (m_Instance != null)
        {
            return m_Instance._IsPopupVisible();
        }

        return false;
    }
    #endregion
}
