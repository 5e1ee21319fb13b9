/*
 * Declares callback signatures for button presses, tooltips and waypoint paths.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void ButtonPressedCallBack(int ID);

public delegate void SetPathCallback(List<Vector3> wp);

public delegate void ToolTipCallBack(int ID, bool flag);
