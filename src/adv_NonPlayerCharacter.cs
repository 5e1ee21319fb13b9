using UnityEngine;

/// <summary> This class is an NPC with a simple or a complex dialoguetree.
/// <remarks> It can have zero or one <see cref="adv_DialogueTree"/> assigned to it. </remarks>
[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter : adv_WorldObject {
    /// <summary> Holds the simple dialogue tree instance. </summary>
    public adv_DialogueTree m_DialogueTree;

    /// <summary> Holds some camera transforms for perspectives. </summary>
    public Camera[] m_CameraPositions;

    /// <summary> The ID of the character. This is always using for linking to data. Plus useful
    /// for debugging of the adventure. </summary>
    public string m_CharacterID = "";

    /// <summary> Holdes the character data for dialog portraits and character name for this character. </summary>
    /// <remarks> This is set from m_CharacterID using the character manager. </remarks>
    [HideInInspector] public adv_CharacterData m_DlgData; 

    /// <summary> Start gets the character data for this character from the character manager
	///  if possible.</summary>
    protected virtual void Start() {
        if (adv_CharacterManager.m_CharManager != null) {
            m_DlgData = adv_CharacterManager.m_CharManager.GetCharData(m_CharacterID); 
        }    
    } // method

	/// <summary> Talk makes the manager run or continue a dialogue tree.</summary>
	public virtual void Talk() {
		if (m_DialogueTree != null) {
            
            adv_DialogueManager dm = adv_DialogueManager.m_DialogueManager;
            if (dm == null) {
                Debug.Log("Cannot do talk as dialogue manager is null! You need to run from premain menu to show dialog properly.");
                return;
            }
            
			if (!adv_DialogueManager.m_DialogueManager.m_InDialogue) {
				adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTree);
			} else {
				adv_DialogueManager.m_DialogueManager.Continue();
			}
            
		} 
	} // method

    /// <summary>Determine the position the character should look at and then mark character to 
    /// rotate to that position in the update method seen below.</summary>
    public void RotateToPlayer() {
        m_Player = GameObject.FindGameObjectWithTag("Player").transform;
        m_Rotating = true;
    } // method

    /// <summary>Rotate the character if notified to rotate using RotateToFaceDirection.</summary>
    public virtual void Update() {
        if (m_Rotating) {
            m_Rotating = RotateToFaceDirection(m_Player);
        }
    } // method

    /// <summary>This method calculates whether the character needs to keep rotating or not. 
    /// Primarily this method was built to aid in the whole character being able to see the player 
    /// (not just their body's eyes), like in a shopping mall.</summary>
    public bool RotateToFaceDirection(Transform character_B) {
        Vector3 DirectionFacing = determineLookDirection(this.transform, character_B);

        float AngleFromFace = Vector3.Angle(this.transform.forward, DirectionFacing);

        Quaternion currentRotation = this.transform.rotation;
        Vector3 here = character_B.position;
        here.y = this.transform.position.y;
        this.transform.LookAt(here, Vector3.up);
        Quaternion lookRotation = this.transform.rotation;
        this.transform.rotation = currentRotation;
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRotation, m_CurrentRotateSpeed * Time.deltaTime);

        float rightAngle = Vector3.Angle(this.transform.right, DirectionFacing);
        float leftAngle = Vector3.Angle(-this.transform.right, DirectionFacing);

        if (AngleFromFace < m_AngleTolerance && AngleFromFace > -m_AngleTolerance) {
            this.transform.LookAt(here, Vector3.up);
            return false;
        }
        return true;
    } // method
    
    /// <summary> This method determines the angle the character needs to rotate to face the target 
    /// character. </summary>
    public Vector3 determineLookDirection(Transform character_A, Transform character_B) {
        Vector3 otherBlokePos = character_B.position;
        otherBlokePos.y = character_A.position.y;

        Vector3 needToLookDir = otherBlokePos - character_A.position;
        needToLookDir.Normalize();

        return needToLookDir;
    } // method


    #region Rotation


    /// <summary>Will look at the target character.</summary>
    /// <value>The m_ player transform. This data member is set in RotateToPlayer() method seen above.</value>
    private Transform m_Player;
    /// <summary>Whether the character should be rotating or not. This data member is used by the 
    /// Update() method to regulate the rotation.</summary>
    /// <value><c>true</c> if m_ rotating; otherwise, <c>false</c>.</value>
    private bool m_Rotating;
    /// <summary>This is the speed at which the character will rotate to the target character.</summary>
    /// <value>The m_ current rotate speed.</value>
    private float m_CurrentRotateSpeed = 8.0f;
    /// <summary>The character will need to keep rotating until it is within this range to cease rotating.</summary>
    /// <value>The m_ angle tolerance.</value>
    private float m_AngleTolerance = 15.0f;

    #endregion

    
} // class adv_NonPlayerCharacter
