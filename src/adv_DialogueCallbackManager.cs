using UnityEngine;
using System.Collections.Generic; // For dictionaries and lists

/// <summary> This class manages the callback subscriptions for the game objects for dlg. </summary>
/// <remarks> The class is added to a game manager and listens for a signal from removing dlg. </remarks>
[AddComponentMenu("Adventure Framework/Managers/Dialogue Callback Manager")]
public class adv_DialogueCallbackManager : MonoBehaviour {
    
    /// <summary> This is an instance of the dialogue callback manager. </summary>
    /// <remarks> This is the only instance allowed in the scene (enforced in the awake method) 
    /// and it is used to allow the game object to their callback actions to this manager. </remarks>
    public static adv_DialogueCallbackManager m_DlgCallbackManager;
    
    /// <summary> This is the database that holds all the subscriptions. </summary>
    /// <remarks> Each subscription holds all callback methods that are supplied in a list. 
    /// The list is indexed by the game object id (string). </remarks>
    private Dictionary<string, List<System.Action<int, bool>>> m_CallbackDB;

	/// <summary> Initialise this singleton and store an instance of it in the m_ objptr. </summary>
	private void Awake() {
		if ((m_DlgCallbackManager != null) && (m_DlgCallbackManager != this)) {
			return;
		}
      
        // Store this singleton into the instance of the manager.
		m_DlgCallbackManager = this;

        // Initialise the dictionary and hence the database.
        m_CallbackDB = new Dictionary<string, List<System.Action<int, bool>>>();
	} // awake() method.

    /// <summary> This method is to be called from the remote class. </summary>
    /// <remarks> This method is hooked in the dialoge tree to the trunk node called "Continue".
    /// Every Dlg node has a choice to trigger this continue method as a result. It checks on
    /// the subscription database to see if any callbacks are available for the given game object 
    /// name, and triggers it if it exists. </remarks>
    /// <param name="a_ObjectID"> The game object's name string. </param>
    public void Interacted(string a_ObjectID) {
        if (m_CallbackDB.ContainsKey(a_ObjectID)) {
            foreach (System.Action<int, bool> action in m_CallbackDB[a_ObjectID]) {
                action(1, false);
            }   
        }
    }
    
    /// <summary> This method adds the callback to the subscription list on the database. </summary>
    /// <remarks> This method is to be called by the game object when registering. It checks if an 
    /// entry for it exists, creates a new subscription otherwise. It then checks if it doesn't 
    /// already have the callback in the list, and adds it the list otherwise. </remarks>
    public void AddWatch(string a_ObjectID, System.Action<int, bool> a_Callback) {
        if (!m_CallbackDB.ContainsKey(a_ObjectID)) {
            m_CallbackDB.Add(a_ObjectID, new List<System.Action<int, bool>>());
        }
        
        if (!m_CallbackDB[a_ObjectID].Contains(a_Callback)) {
            m_CallbackDB[a_ObjectID].Add(a_Callback);
        }
    }
    
    /// <summary> This method stops the subscription in the database. </summary>
    /// <remarks> This method is to be called by the game object when it is unregistering. It checks 
    /// if the callback exists in the database, and if there is will remove it from the subscription. 
    /// </remarks>
    public void RemoveWatch(string a_ObjectID, System.Action<int, bool> a_Callback) {
        if (m_CallbackDB.ContainsKey(a_ObjectID)) {
            if (m_CallbackDB[a_ObjectID].Contains(a_Callback)) {
                m_CallbackDB[a_ObjectID].Remove(a_Callback);
            }
        }
    }
    
}
