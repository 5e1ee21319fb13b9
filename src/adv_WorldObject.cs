using UnityEngine;

/// <summary> This abstract class is a base for all objects of this framework.
/// <remarks> Usually, this class should hold all general functionality missing from the native
/// Unity3d framework. Not really being used ever, is waiting to be taken advantage of. </remarks>
public abstract class adv_WorldObject : MonoBehaviour {
    
} // class adv_WorldObject
