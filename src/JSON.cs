using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

	public class JSON {
		public static string EscapeString(string s) {
			if (s == null) return null;
			
			StringBuilder sb = new StringBuilder();
			
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
			
				switch(c) {
					case '\"':
						sb.Append("\\\"");
						break;
					case '\\':
						sb.Append("\\\\");
						break;
					case '\b':
						sb.Append("\\b");
						break;
					case '\f':
						sb.Append("\\f");
						break;	
					case '\n':
						sb.Append("\\n");
						break;	
					case '\r':
						sb.Append("\\r");
						break;	
					case '\t':
						sb.Append("\\t");
						break;
					case '/':
						sb.Append("\\/");
						break;
					default:
						if (c >= '\u0000' && c <= '\u001F') {
							int intValue = c;	
							string hexval = intValue.ToString("X4");
							sb.Append("\\u");
							for(var pad=0; pad < (4-hexval.Length); pad++) {
								sb.Append('0');
							}
							sb.Append(hexval.ToUpper());
						}
						else {
							sb.Append(c);
						}
						break;
				}
			}
			
			return sb.ToString();
		}
		
		public static string Encode(object ob) {
			string s = string.Empty;
			
			if(ob is IJSONEncodeable) {
				IJSONEncodeable iob = ob as IJSONEncodeable;
				s = iob.ToJSON();
			} else if (ob is IDictionary) {
				IDictionary data = ob as IDictionary;
				IDictionaryEnumerator i = data.GetEnumerator();
				
				while(i.MoveNext()) {
					if(s!=string.Empty){
						s += ", ";
					}
					s += "\"" + JSON.EscapeString(i.Key.ToString()) + "\": " +  JSON.Encode(i.Value);
				}
				
				s = "{ " + s + " }";
			} else if(ob is string) {
				s = '\"' + JSON.EscapeString(ob as string) + '\"';
			} else if (ob is IEnumerable) {
				IEnumerable array = ob as IEnumerable;
				IEnumerator i = array.GetEnumerator();
				
				while(i.MoveNext()) {
					if(s!=string.Empty){
						s += ", ";
					}
					
					s += JSON.Encode(i.Current);
				}
				
				s = "[ " + s + " ]";
			} else if (ob!=null) {
				s = '\"' + EscapeString(ob.ToString()) + '\"';
			}
			
			return s;
		}
		
		public static IDictionary<string,object> Decode(string json) {
			IDictionary<string, object> data = new Dictionary<string, object>();

			List<object> stack = new List<object>();
			List<object> list = new List<object>();

			char delim = '"';
			
			bool lookForStringEnd = false;
			bool stringDone = false;
			string scratch = string.Empty;
			
			string key = string.Empty;
			
			bool processingList = false;
			
			char esc = '\\';
			bool nextIsEscaped = false;
			
			for(int i = 1; i < json.Length - 1; i++) {
				char c = json[i];
				
				if(c == esc) {
					if(nextIsEscaped) {
						nextIsEscaped = false;
					} else {
						nextIsEscaped = true;
						continue;
					}
				}
				
				if(c == delim) {
					if(lookForStringEnd) {
						if(nextIsEscaped) {
							scratch += (char)delim;
						} else {
							lookForStringEnd = false;
							stringDone = true;
						}
					} else {
						if(!nextIsEscaped) {
							lookForStringEnd = true;
							scratch = string.Empty;
						}
					}
				} else if (lookForStringEnd || nextIsEscaped) {
					scratch += c;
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
						List<object>newlist = new List<object>();
						list.Add (newlist);
						stack.Add (list);
						list = newlist;
					} else {
						list = new List<object>();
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
						list = o as List<object>;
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
				} else if(!stringDone) {
					scratch += c;	
				}
				
				nextIsEscaped = false;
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
