// The pieces the scene builders lay out, as the editor would: objects under a parent, components, NGUI buttons.
using UnityEngine;

public static class SceneParts
{
	public static GameObject Obj(string a_Name, GameObject a_Parent)
	{
		GameObject go = new GameObject(a_Name);
		if (a_Parent != null)
			go.transform.parent = a_Parent.transform;
		return go;
	}

	public static T Add<T>(string a_Name, GameObject a_Parent) where T : Component
	{
		return Obj(a_Name, a_Parent).AddComponent<T>();
	}

	// A button as NGUI lays it out: a collider to take the touch and a message to its handler.
	public static GameObject Button(string a_Name, GameObject a_Parent, GameObject a_Target, string a_Function)
	{
		GameObject go = Obj(a_Name, a_Parent);
		go.AddComponent<BoxCollider>();
		if (a_Target != null)
		{
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = a_Target;
			message.functionName = a_Function;
		}
		return go;
	}
}
