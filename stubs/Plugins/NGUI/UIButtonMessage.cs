// Replacement for NGUI 2.x's UIButtonMessage: the scene's wiring that sends a handler name to a target when its object is clicked, pressed or hovered.
using AnimationOrTween;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnHoverTrue) || (!isOver && trigger == Trigger.OnHoverFalse))) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPressTrue) || (!isPressed && trigger == Trigger.OnPressFalse))) Send();
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
