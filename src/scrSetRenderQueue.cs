/*
 * On Start, sets the render queue of the renderer's first shared material to queue, then sets each
 * material i to queues[i] up to the shorter array. queues[0] therefore overrides queue for the
 * first material. Nothing is set when queues is null.
 */
using UnityEngine;

[AddComponentMenu("Effects/SetRenderQueue")]
[RequireComponent(typeof(Renderer))]
public class scrSetRenderQueue : MonoBehaviour
{
	public int[] queues;
	
	public int queue = 1;

	protected void Start()
	{
		if (!renderer || !renderer.sharedMaterial || queues == null)
			return;

		renderer.sharedMaterial.renderQueue = queue;

		for (int i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; i++)
		{
			renderer.sharedMaterials[i].renderQueue = queues[i];
		}
	}
}
