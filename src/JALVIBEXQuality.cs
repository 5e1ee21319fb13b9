/*
 * Stores the chosen quality tier in SecurePlayerPrefs and maps it onto Unity's quality levels. A
 * previous tier is stored alongside it, so a switch counts as pending until
 * SetGraphicsChangeCompletedSuccessfully records it. A crash flag kept in plain PlayerPrefs is
 * cleared whenever the tier actually changes. The device checks read the OGL2 and OGL3 build
 * defines.
 */
using UnityEngine;
using System.Collections;

public class JALVIBEXQuality : MonoBehaviour
{
	const string QUALITY_SETTING_PPREF_KEY = "CurrentQualitySettingSecurePlayerPrefs";
	const string PREV_QUALITY_SETTING_PPREF_KEY = "PreviousQualitySettingSecurePlayerPrefs";
	
	const string DID_CRASH_ONCE_PPREF_KEY = "DidCrashOncepp";

	/// <summary>
	/// The Unity level ApplySettings uses for each tier; these are public static, so they can be
	/// reassigned before applying.
	/// </summary>
	public static QualityLevel m_Low = QualityLevel.Simple;
	public static QualityLevel m_Medium = QualityLevel.Good;
	public static QualityLevel m_High = QualityLevel.Beautiful;
	public static QualityLevel m_UltraHigh = QualityLevel.Fantastic;

	static ArrayList highPerformanceDevices = new ArrayList();
	static ArrayList standardPerformanceDevices = new ArrayList();
	static ArrayList lowPerformanceDevices = new ArrayList();
	static ArrayList iPadDevices = new ArrayList();
	
	static bool doOnce = true;
	

	public static bool IsIPadDevice()
	{
		return false;
	}
	
	public static bool IsLowPerformanceDevice()
	{
		return false;
	}
	
	public static bool IsStandardPerformanceDevice()
	{
		return false;
	}

	public static bool IsHighPerformanceDevice()
    {
		if(jalvibexBuildHelper.HasDefine("OGL2"))
		{
        	return true;
		}
		
		return false;
    }
	
	public static bool IsUltraHighPerformanceDevice()
	{
		if(jalvibexBuildHelper.HasDefine("OGL3"))
		{
        	return true;
		}
		
		return false;		
	}

	public static JALVIBEXQualityLevel CurrentQualityLevel
	{
		get 
		{ 
			// The first read with no stored tier writes Low through the setter; since no key
			// existed, DidCrashOnce is left unchanged.
			if(!SecurePlayerPrefs.HasKey(QUALITY_SETTING_PPREF_KEY))
			{
				doOnce = false;
				
				CurrentQualityLevel = JALVIBEXQualityLevel.Low;
			}
			
			return (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt(QUALITY_SETTING_PPREF_KEY);
		}
		set
		{
			bool levelsWereDifferent = false;
			
			if(SecurePlayerPrefs.HasKey(QUALITY_SETTING_PPREF_KEY))
			{
				// Only a stored value that differs counts as a change, so writing the same tier
				// keeps DidCrashOnce.
				if(value != (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt(QUALITY_SETTING_PPREF_KEY))
				{
					levelsWereDifferent = true;
				}
			}
			
			SecurePlayerPrefs.SetInt(QUALITY_SETTING_PPREF_KEY, (int)value);
			
			if(levelsWereDifferent)
			{
				DidCrashOnce = false;
			}
		}
	}
	
	public static bool DidCrashOnce
	{
		// A missing key reads as 0, which gives false.
		get { return PlayerPrefs.GetInt(DID_CRASH_ONCE_PPREF_KEY) == 1; }
		set { PlayerPrefs.SetInt(DID_CRASH_ONCE_PPREF_KEY, value ? 1 : 0); }
	}
	
	public static JALVIBEXQualityLevel PrevQualityLevel
	{
		get
		{ 
			if(!SecurePlayerPrefs.HasKey(PREV_QUALITY_SETTING_PPREF_KEY))
			{
				return JALVIBEXQualityLevel.Low;
			}
			
			return (JALVIBEXQualityLevel)SecurePlayerPrefs.GetInt(PREV_QUALITY_SETTING_PPREF_KEY); 
		}
		set
		{
			SecurePlayerPrefs.SetInt(PREV_QUALITY_SETTING_PPREF_KEY, (int)value);
		}
	}
	
	public static bool IsGraphicsChangeInProgress()
	{
		// Example: a previous tier that is unset (read as Low) with a current tier of High gives
		// true; a switch down to Low never counts as in progress.
		return PrevQualityLevel != CurrentQualityLevel && CurrentQualityLevel != JALVIBEXQualityLevel.Low;
	}
	
	public static void SetGraphicsChangeCompletedSuccessfully()
	{
		PrevQualityLevel = CurrentQualityLevel;
		DidCrashOnce = false;
	}
	
	public static void ApplySettings(bool a_UpdatePrev = false)
	{
		System.DateTime initialTime = System.DateTime.Now;
		
		Debug.Log("Start Quality Selector");
		
		// Each separate check re-reads the stored tier; a value outside the four tiers leaves
		// QualitySettings.currentLevel unchanged.
		if(CurrentQualityLevel == JALVIBEXQualityLevel.Low)
		{
			QualitySettings.currentLevel = m_Low;
		}
		
		if(CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
		{
			QualitySettings.currentLevel = m_Medium;
		}
		
		if(CurrentQualityLevel == JALVIBEXQualityLevel.High)
		{
			QualitySettings.currentLevel = m_High;
		}
		
		if(CurrentQualityLevel == JALVIBEXQualityLevel.Ultra)
		{
			QualitySettings.currentLevel = m_UltraHigh;
		}

		System.DateTime endTime = System.DateTime.Now;
		
		Debug.Log("End Quality Selector: " + QualitySettings.currentLevel + ". Took " + (endTime - initialTime) + ".");
	}
}
