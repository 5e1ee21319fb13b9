using UnityEngine;
using System.Collections.Generic;  // required to use Lists.

// Singleton style Adventure Framework Dialogue Data Interface for dialogue nodes. This is how
// the command nodes and condition nodes are informed of the game data.

/// <summary> This class implements a dialogue Data Interface for the dialogue nodes. </summary>
/// <remarks> This class overrides the <c>adv_DialogueNodeInterface</c> class and implements both
/// the <c>PopulateFunctions</c> method, and the constructor method. Since the constructor calls
/// the <c>PopulateFunctions</c> method they need to be overriden in the appropriate order. The
/// constructor also requires ALL the parent class's members are sent back to the parent class with
/// the correct corresponding values. This class is designed to be singleton so that any other 
/// interface class that implements this same interface class would have one instance of this 
/// interface constructed and accessable. </remarks>
/// <seealso cref="adv_DialogueNodeInterface"/>
public class adv_DialogueDialogueInterface : adv_DialogueNodeInterface {

    // The singleton instance of this class. 
    // <value> The value is set in the constructor, and read in the interface consumer class. </value>
    public static adv_DialogueDialogueInterface m_DlgInterface;

    // <summary> Defines the variable names. This needs to be populated BEFORE calling the base
    // constructor so that the base ocnstructor can use the data to Populate the functions. </summary>
    private string[] _AvailableVariables = new string[] { "" };
    /// <summary> Defines the variable types by index. </summary>
    private string[] _VariableTypes = new string[] { "BOOL" };
    /// <summary> The available method names by index. </summary>
    private string[] _AvailableMethods = new string[] { "Get Speak Count" };
    /// <summary> Defines the return type of the methods. Not all methods return a value. </summary>
    private string[] _MethodReturnTypes = new string[] { "INT" };
    /// <summary> Determines which custom window opens for each method. </summary>
    private CustomWindows[] _OpenCustomWindowM = new CustomWindows[] { CustomWindows.CHAR_PICKER };
    /// <summary> Defines the actions of each index. </summary>
    private string[] _Actions = new string[] 
    { 
        "Switch Dialogue", "Send Objective", "Set Tree Speak Count", "Randomise Count in Range" 
    };
    /// <summary> Determines which custom window opens for each action. </summary>
    private CustomWindows[] _OpenCustomWindowA = new CustomWindows[4];
                                                                        
    
    /// <summary> This is the constructor of this data interface. It is called when the relevant library
    /// is loaded. It needs to determine all the variables in the dialogue tree, all the actions that 
    /// can be called, and also all the methods that exist. 
    /// <remarks> The constructor also requires ALL the parent class's members are sent back to the 
    /// parent class with the correct corresponding values. This class is designed to be singleton so 
    /// that any other interface class that implements this same interface class would have one 
    /// instance of this interface constructed and accessable. It has to set all these fields according 
    /// to this class, and then it calls the parent class's costructor to set all the ones that it 
    /// required. Finally, this needs to called <c>PopulateFunctions</c> if we are in playmode. 
    /// </remarks>
    /// </summary>
	public adv_DialogueDialogueInterface() {
        this.m_AvailableVariables = _AvailableVariables;
        this.m_VariableTypes = _VariableTypes;
        this.m_AvailableMethods = _AvailableMethods;
        this.m_MethodReturnTypes = _MethodReturnTypes;
        this.m_ActionList = _Actions;
        this.m_OpenCustomWindowM = _OpenCustomWindowM;
        this.m_OpenCustomWindowA = _OpenCustomWindowA;
        
        m_DlgInterface = this;
        
        if (Application.isPlaying) {
            m_InterfaceObject = adv_DialogueManager.m_DialogueManager;
            PopulateFunctions();
        }
    }

    /// <summary> This method correlates to each action and method that needs to be run. There should 
    /// be a corresponding function for every index in "actions" and "methods" that need to be called. 
    /// </summary>
    /// <remarks> This methods sets the dictionaries. They are "m_Actions" for void methods, 
    /// "m_IntFunctions" for methods that returns int, "m_BoolFunctions" for methods that returns 
    /// bool, "m_StringFunctions" for methods that returns string, and "m_FloatFunctions" for methods 
    /// that returns float. The dictionaries have a key of the index's corresponding name string that 
    /// exists in the arrays supplied, and a System.Action delegate to called when indexed. 
    /// </remarks>
	protected override void PopulateFunctions() {
        base.PopulateFunctions();
        
        if (this.m_InterfaceObject != null) {
            adv_DialogueManager tempInterface = (adv_DialogueManager)this.m_InterfaceObject;
        
            //#####VOID ACTION FUNCTIONS#####//
        
            this.m_Actions.Add(this._Actions[0], tempInterface.SwitchDialogue);
            this.m_Actions.Add(this._Actions[1], tempInterface.SendDialogueObjective);
            this.m_Actions.Add(this._Actions[2], tempInterface.SetSpeakCount);
            this.m_Actions.Add(this._Actions[3], tempInterface.SetRandomSpeakCountInRange);
            
            //#####INT METHOD FUNCTIONS#####//
            
            this.m_IntFunctions.Add(this._AvailableMethods[0], tempInterface.GetCharSpeakCount);
            
            m_Populated = true;
        } else {
            jalvibexDebug.LogError("Population failed! InterfaceObject is null!", 3, "UNGROUPED");
            m_Populated = false;
        }
    }

}
