using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class JSON2 {
		
		public static IDictionary<string,object> ParseJSON(string json) {
			IDictionary<string, object> data = new Dictionary<string, object>();
			
			ArrayList stack = new ArrayList();
			ArrayList list = new ArrayList();
			
			char delim = '"';
			
			bool lookForStringEnd = false;
			bool stringDone = false;
			string scratch = string.Empty;
			
			string key = string.Empty;
			
			bool processingList = false;
			
			for(int i = 1; i < json.Length - 1; i++) {
				char c = json[i];
				if(c == delim) {
					if(lookForStringEnd) {
						lookForStringEnd = false;
						stringDone = true;
					} else {
						lookForStringEnd = true;
						scratch = string.Empty;
					}
					
					continue;
				} else if (lookForStringEnd) {
					scratch += c;
					continue;
				} else if(c=='{') {
					if(processingList) {
						data = new Dictionary<string, object>();
						list.Add(data);
						stack.Add (list);
						processingList = false;
					} else {
						data[key] = new Dictionary<string, object>();
						stack.Add(data);
						data = data[key] as IDictionary<string, object>;
						key = string.Empty;
					}
					
				} else if(c=='[') {
					if(processingList) {
						ArrayList newlist = new ArrayList();
						list.Add (newlist);
						stack.Add (list);
						list = newlist;
					} else {
						list = new ArrayList();
						stack.Add(data);
						data[key] = list;
						key = string.Empty;
					}
					
					processingList = true;
					
				} else if(c==']' || c=='}') {
					if(stringDone || scratch != string.Empty) {
						if(processingList) {
							list.Add(scratch);
						} else {
							data[key] = scratch;
							key = string.Empty;
						}
						
						stringDone = false;
						
						scratch = string.Empty;
					}
					
					object o = stack[stack.Count-1];
					stack.RemoveAt(stack.Count-1);
					
					if(o is IDictionary) {
						data = o as IDictionary<string, object>;
						processingList = false;
					} else {
						list = o as ArrayList;
						processingList = true;	
					}
					
				} else if(c==':') {
					key = scratch;
					stringDone = false;
					scratch = string.Empty;
				} else if(c==',') {
					if(stringDone || scratch!=string.Empty) {
						if(processingList) {
							list.Add(scratch);
						} else {
							data[key] = scratch;
							key = string.Empty;
						}
						
						stringDone = false;
						scratch = string.Empty;	
					}
				} else {
					scratch += c;	
				}
			}
			if(stringDone || scratch!=string.Empty) {
				if(processingList) {
					list.Add(scratch);
				} else {
					data[key] = scratch;
					key = string.Empty;
				}
				
				stringDone = false;
			}
			
			return data;
		}
	}
