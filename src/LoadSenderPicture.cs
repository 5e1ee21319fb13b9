using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// This script is an example of how to load an up graph image into a texture to add it to a mesh
public class LoadSenderPicture : MonoBehaviour {
	
	public IEnumerator GiftReceived(IDictionary<string, object> details) {
		// load picture
		TextureLoader pic = UPGraph.instance.LoadProfilePicture(details["from"] as string);
		yield return pic.complete;
		
		for(int i=0; i<renderer.materials.Length; i++) {
			// Add it to the mesh - rotating cube
			renderer.materials[i].mainTexture = pic.texture;
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Vector3.forward, 1);
		transform.Rotate(Vector3.right, 2);
	}
}
