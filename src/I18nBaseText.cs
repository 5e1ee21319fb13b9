/*
 * Base class for localised text components that routes language changes to overridable hooks.
 * Awake subscribes to I18nManager.ReloadStrings and records the local position, OnEnable loads the
 * selected language's keys and calls InitialiseI18nText, and Start calls UpdateText once;
 * everything else is empty by default for subclasses to override.
 */
using UnityEngine;

/// <summary>
/// Defines an abstraction of different fonts for I18n language independant font manipulation
/// without prior knowledge of the actual font implementation.
/// </summary>
public class I18nBaseText : MonoBehaviour
{
    #region Private &/ Protected Member Variables
    /// <summary>
    /// Local position recorded in Awake or by ResetOriginalPosition, kept for subclasses that
    /// offset the text from it.
    /// </summary>
    protected Vector3 m_OriginalPosition;
    #endregion

    #region Public Functions

    /// <summary>
    /// Get the selected language from the I18nManager.
    /// </summary>
    protected I18nLanguage SelectedLanguage
    {
        get { return I18nManager.StaticLanguage; }
    }

    /// <summary>
    /// Resets the position offsets initially so that they can be changed
    /// after this game object has been created - because the original 
    /// one wont have changed.
    /// </summary>
    public void ResetOriginalPosition()
    {
        m_OriginalPosition = transform.localPosition;
    }
    #endregion

    #region Private Functions

    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy rather than on enable and disable, so a
        // disabled object still receives ReloadStrings.
        I18nManager.ReloadStrings += ReloadStringNewLanguage;
        ResetOriginalPosition();
    }

    void OnDestroy()
    {
        I18nManager.ReloadStrings -= ReloadStringNewLanguage;
    }

    void OnEnable()
    {
        // Runs on every enable, so a reenabled object reloads keys for whatever language is
        // selected at that moment.
        I18nManager.LoadKeysAndTagsForLanguage(SelectedLanguage, false, false);
        InitialiseI18nText();
    }

    virtual protected void InitialiseI18nText()
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    void Start()
    {
        // Start follows the first OnEnable, so UpdateText sees text that InitialiseI18nText has
        // already set up.
        UpdateText();
    }
    #endregion

    #region Public Virtual Functions
    virtual protected void ReloadStringNewLanguage()
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void UpdateText()
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void UpdateTextPosition()
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void SetText(string text)
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void SetCharacterSize(float characterSize)
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void SetCharacterSpacing(float characterSpacing)
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    virtual public void SetLineSpacing(float lineSpacing)
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }

    /// <summary>
    /// The getters in the base class return null or -1; callers get these from any subclass that
    /// doesn't override them.
    /// </summary>
    virtual public string GetText()
    {
        return null;
    }

    virtual public float GetCharacterSize()
    {
        return -1f;
    }

    virtual public float GetCharacterSpacing()
    {
        return -1f;
    }

    virtual public float GetLineSpacing()
    {
        return -1f;
    }
    #endregion

    #region TextMesh Specific Functions
    virtual public void UpdateTextMesh()
    {
        // Deliberately left blank. It is to be implemented inside the child.
    }
    #endregion
}
