using UnityEngine;

/// <summary> This class is an NPC with a "Section Perform".
/// <remarks> It is a specialised character from <see cref="adv_NonPlayerCharacter"/> to be able 
/// to allow for one or multiple <see cref="adv_DialogueTree"/> instances per character. </remarks>
/// <seealso cref="adv_NonPlayerCharacter"/>
[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter_Section : adv_NonPlayerCharacter {

    /// <summary> Holds one or multiple instances of dialogue trees. </summary>
    public adv_DialogueTree[] m_DialogueTrees;

    /// <summary> This function does usual start stuff. </summary>
    protected override void Start() {
        base.Start();
    } // method

	/// <summary> Talk makes the manager run or continue a dialogue tree.</summary>
	public override void Talk() {
        int i = 0;
        if (i < m_DialogueTrees.Length && m_DialogueTrees[i] != null) {
            if (!adv_DialogueManager.m_DialogueManager.m_InDialogue) {
                adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTrees[i]);
            } else {
                adv_DialogueManager.m_DialogueManager.Continue();
            }
        } else {
            base.Talk();
        }
    } // method
    
} // class adv_NonPlayerCharacter_Section
