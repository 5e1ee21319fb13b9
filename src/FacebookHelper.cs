using System.Collections.Generic;
using UnityEngine;

public class FacebookHelper
{
	// Visit https://developers.facebook.com/docs/reference/login/extended-permissions/ for info on permssions.
	public const string PERMISSION_PUBLISH_STREAM = "publish_stream";
	public const string PERMISSION_PUBLISH_ACTIONS = "publish_actions"; 
	public const string PERMISSION_EMAIL = "email"; 
	
	
    private static bool m_Initialised = false;

    public static bool IsInitialised()
    {
        return m_Initialised;
    }

    public static void Initialise()
    {
        if (!IsInitialised())
        {
            m_Initialised = true;

            #if UNITY_EDITOR
            {
                // Do nothing
            }
            #elif UNITY_WEBPLAYER
            {
                // Do nothing
            }
            #elif UNITY_IOS
            {
                Facebook.init(false);
            }
            #elif UNITY_ANDROID
            {
                FacebookAndroid.init(false);
            }
            #endif
        }
    }
	
	public static bool IsLoggedIn()
	{
	    #if UNITY_EDITOR
	    {
	        return false;
	    }
	    #elif UNITY_WEBPLAYER
	    {
	        return false;
	    }
	    #elif UNITY_IOS
	    {
	        return Facebook.isSessionValid();
	    }
	    #elif UNITY_ANDROID
	    {
	        return FacebookAndroid.isSessionValid();
	    }
	    #endif
	}
    
    public static List<object> GetPermissions()
    {
        return FacebookAndroid.getSessionPermissions();
    }
    
    public static bool HasPermission(string a_Permission)
    {
        List<object> permissions = GetPermissions();
        if (permissions != null)
        {
            foreach (object permission in permissions)
            {
                if (permission != null && permission.ToString() == a_Permission)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

	public static void Login()
	{
	    LoginWithReadPermissions(null);
	}
	
	public static void LoginWithEmailPermissions()
	{
	    string[] readPermissions = new string[] { PERMISSION_EMAIL };
	    LoginWithReadPermissions(readPermissions);
	}
    
    public static void LoginWithReadPermissions(string[] a_Permissions)
    {
        Initialise();

        #if UNITY_EDITOR
        {
            // Do nothing
        }
        #elif UNITY_WEBPLAYER
        {
            // Do nothing
        }
        #elif UNITY_IOS
        {
			if (a_Permissions == null || a_Permissions.Length == 0) 
			{
            	Facebook.login();
			}
			else
			{
				Facebook.loginWithReadPermissions(a_Permissions);
			}
        }
        #elif UNITY_ANDROID
        {
			if (a_Permissions == null || a_Permissions.Length == 0) 
			{
            	FacebookAndroid.login();
			}
			else
			{
				FacebookAndroid.loginWithReadPermissions(a_Permissions);
			}
        }
        #endif
    }

	public static void ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience a_DefaultAudience = FacebookSessionDefaultAudience.Everyone)
	{
		string[] reauthorizePermissions = new string[] { PERMISSION_PUBLISH_ACTIONS, PERMISSION_PUBLISH_STREAM };

        ReauthoriseWithPublishPermissions(reauthorizePermissions, a_DefaultAudience);
	} 	  

	public static void ReauthoriseWithPublishPermissions(string[] a_Permissions, FacebookSessionDefaultAudience a_DefaultAudience)
	{
        Initialise();
        if (a_Permissions == null)
        {
            Debug.LogWarning("Cannot reauthorise with null permissions!");
            a_Permissions = new string[0];
        }

        #if UNITY_EDITOR
        {
            // Do nothing
        }
        #elif UNITY_WEBPLAYER
        {
            // Do nothing
        }
        #elif UNITY_IOS
        {
            Facebook.reauthorizeWithPublishPermissions(a_Permissions, a_DefaultAudience);
        }
        #elif UNITY_ANDROID
        {
            FacebookAndroid.reauthorizeWithPublishPermissions(a_Permissions, a_DefaultAudience);
        }
        #endif
	}

    public static void ShowShareDialog(string a_LinkURL, string a_Title, string a_Heading, string a_Body, string a_ImageURL)
	{
        Dictionary<string, string> param = new Dictionary<string, string>();

        if (!string.IsNullOrEmpty(a_LinkURL))
        {
            param.Add("link", a_LinkURL);
        }
        if (!string.IsNullOrEmpty(a_Title))
        {
            param.Add("name", a_Title);
        }
        if (!string.IsNullOrEmpty(a_Heading))
        {
            param.Add("caption", a_Heading);
        }
        if (!string.IsNullOrEmpty(a_Body))
        {
            param.Add("description", a_Body);
        }
        if (!string.IsNullOrEmpty(a_ImageURL))
        {
            param.Add("picture", a_ImageURL);
        }

        #if UNITY_EDITOR
        {
            // Do nothing
        }
        #elif UNITY_WEBPLAYER
        {
            // Do nothing
        }
        #elif UNITY_IOS
        {
            FacebookiOS.showDialog("stream.publish", param);
        }
        #elif UNITY_ANDROID
        {
            FacebookAndroid.showDialog("stream.publish", param);
        }
        #endif
    }
}
