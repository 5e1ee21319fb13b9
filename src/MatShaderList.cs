/*
 * Keeps materials and their shaders in two parallel lists, so the same index pairs a material with
 * its shader. Add and RemoveAt always change both lists together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MatShaderList {
	public int count;
	public List<Material> mats = new List<Material>();
	public List<Shader> shaders = new List<Shader>();
	
	public void Add(Material mat, Shader sha){
		count++;
		mats.Add(mat);
		shaders.Add(sha);
	}
	
	public void RemoveAt(int num){
		count--;
		if(num<mats.Count && num<shaders.Count){
			mats.RemoveAt(num);
			shaders.RemoveAt(num);
		}
	}
}
