using UnityEngine; 
using System.IO;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using System.Text;
using System.Security.Cryptography;

	public class GFInventory : MonoBehaviour {

		static GFInventory _instance;
		
		public bool persist = false;
		
		// This is set when data has been loaded
		[HideInInspector]
		public bool initialised = false;
		
		// Path to the API on the server for the user inventory system
		public string path = string.Empty;
		public string testerID = string.Empty;
		
		// The url for the server in test mode
		public string testServerURL = string.Empty;
		
		// Some string that is used for generating hashes for api calls, should be changed in each game
		public string hashSecret = "this should be any phrase but the same phrase on both the server config and the unity config";
		
		// The list of products (both available and archived)
		public List<GFProduct> products = new List<GFProduct>();
		
		// Coins (can be awarded in the game)
		public int gamecoins = 0;

		// inventory list
		public IDictionary<int, int> inventory;

		// Whether to post debug messages to unity console 
		public bool debug = false;
		
		string debugMessage = string.Empty;
		
		// purchase stack keeps track of purchases
		IDictionary<string, GFProduct> creditPurchaseStack = new Dictionary<string, GFProduct>();
		
		public static GFInventory instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType(typeof(GFInventory)) as GFInventory;
					
				}
				
				return _instance;
			}
		}

	
		public void Awake () {
			if(persist) {
				DontDestroyOnLoad(this);
			}
			StartCoroutine(Initialise());
		}
		
		IEnumerator Initialise() {
			yield return StartCoroutine(LoadProductList());
			yield return StartCoroutine(RefreshInventory());
			initialised = true;
		}
		
		public int GetAmountInInventory(GFProduct product) {
			if(inventory!=null && inventory.ContainsKey(product.id)) {
				return inventory[product.id];
			}
			return 0;
		}
		
		public GFInventoryCall UseItem(GFProduct product) {
			return UseItem(product, 1);
		}
		
		public GFInventoryCall UseItem(GFProduct product, int amount) {
			if(inventory.ContainsKey(product.id) && inventory[product.id]>=amount) {
				inventory[product.id] -= amount;
				string path = "item/use";
				IDictionary<string,string> fields = new Dictionary<string,string>();
				fields.Add("productID", string.Empty+product.id);
				fields.Add("amount", string.Empty+amount);
				return ServerCall(path, fields);
			}
			
			return null;
		}
		
		public GFInventoryCall BuyItemWithGameCoins(GFProduct product) {
			return BuyItemWithGameCoins(product,1);
		}
		
		public GFInventoryCall BuyItemWithGameCoins(GFProduct product, int amount) {
			if(product.gamecoins>0 && gamecoins>=product.gamecoins*amount) {
				if(inventory.ContainsKey(product.id)) {
					inventory[product.id] += product.perunit*amount;
				} else {
					inventory[product.id] = product.perunit*amount;
				}
				
				gamecoins -= product.gamecoins*amount;
				
				string path = "item/purchase";
				IDictionary<string,string> fields = new Dictionary<string,string>();
				fields.Add("productID", string.Empty+product.id);
				fields.Add("amount", string.Empty+amount);
				return ServerCall(path, fields);
			}
			
			return null;
		}
		
		/*
		 * Buy product with credits through an external page call.
		 *
		 */
		public void BuyItemWithCredits(GFProduct product) {
			// create sale stack key
			string stackKey = DateTime.UtcNow.ToString()+"-"+product.id;
			debugMessage = "sending credit purchase "+stackKey;
			// add product to stack
			creditPurchaseStack[stackKey] = product;
			if(Application.isEditor) {
				Debug.Log("In editor = not doing the call");
				CreditsPurchaseSuccess(stackKey);
			} else {
				// send to credits system
				Application.ExternalCall("PlaceOrder", product.id, stackKey, Application.unityVersion);		
			}
		}
		
		public GFInventoryCall AwardGameCoins(int amount) {
			gamecoins += amount;
			string time;
			DateTime dt = DateTime.UtcNow;
			time = dt.ToString();
			string hash = GenerateHash(amount+"-"+time);
			string path = "item/awardcoins";
			IDictionary<string,string> fields = new Dictionary<string,string>();
			fields.Add("amount", string.Empty+amount);
			fields.Add("hash", string.Empty+hash);
			fields.Add("time", time);
			
			return ServerCall(path, fields);
		}
		
		string GenerateHash(string msg) {
			msg = msg+"-"+instance.hashSecret;
			
			MD5 md5 = MD5.Create();
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(msg));
			
			string res = string.Empty;
			for (int i = 0; i < hash.Length; i++){
				string str = System.Convert.ToString(hash[i],16);
				str = str.PadLeft(2, '0');
				res += str;
			}
			res = res.PadLeft(32, '0');
			
			return res;
		}

		/*
		 *  called from JS when the credit purchase was successful
		 *
		 * @param stackKey - string key used to identify the correct product purchased
		 */
		public void CreditsPurchaseSuccess(string stackKey) {
			debugMessage = "credit purchase success: "+stackKey;
			if(creditPurchaseStack.ContainsKey(stackKey)) {
				GFProduct p = creditPurchaseStack[stackKey];
				if(p.gamecoins<0) {
					gamecoins -= p.gamecoins;
				} else if(inventory.ContainsKey(p.id)) {
					inventory[p.id] += p.perunit;
				} else {
					inventory[p.id] = p.perunit;
				}
			} else {
				Debug.Log("Purchase callback with unknown key: '"+stackKey+"'");
			}
		}

		/*
		 * method called from JS when credit purchase was not successful
		 *
		 * @param stackKey - the key 
		 *
		 */
		public void CreditsPurchaseFail(string stackKey) { 
			debugMessage = "credit purchase fail: "+stackKey;
			if(creditPurchaseStack.ContainsKey(stackKey)) {
				creditPurchaseStack.Remove(stackKey);
			} else {
				Debug.Log("Purchase fail callback with unknown key: '"+stackKey+"'");
			}
		}
		
		public WWW CallServer(string cmd) {
			return CallServer(cmd, null);
		}
		
		/*
		 * Creates a request of the form [inventoryPath]index.php?q=[cmd]&test=true&fbid=[testerID]
		 * The testing paramaters are only added in the editor
		 *
		 * @param cmd - the server side cmd to trigger
		 * @param args - a set of key value pairs that are posted as form fields
		 */
		public WWW CallServer(string cmd, IDictionary<string,string> args) {
			string url = path + "index.php?q=" + cmd;
			if(Application.isEditor) {
				url = testServerURL + url + "&test=true&fbid="+testerID;
			}
			if(debug) Debug.Log("URL: "+url);
			WWW web;
			if(args!=null) {
				string argsDesc = string.Empty;
				WWWForm form = new WWWForm();
				foreach(var pair in args) {
					form.AddField(pair.Key, pair.Value);
					argsDesc += pair.Key+"=>"+pair.Value+"\n";
				}
				if(debug) {
					Debug.Log("args: "+argsDesc);
				}
				web = new WWW(url, form);
			} else {
				web = new WWW(url);
			}
			
			return web;
		}
		
		/*
		 * Main server call for doing all querying
		 *
		 * @param path - the server command
		 * @param fields - a set of key values posted as form fields
		 *
		 * @return GFInventoryCall - a handle for the call
		 *
		 */
		GFInventoryCall ServerCall(string path, IDictionary<string,string> fields) {
			WWW web = CallServer(path, fields);
			
			GFInventoryCall call = new GFInventoryCall(path, web);
			call.complete = StartCoroutine(call.Complete());
			return call;
		}
		
		public IEnumerator RefreshInventory() {
			WWW call = CallServer("item/inventory");			
			yield return call;
			
			if(debug) {
				Debug.Log(call.text);
			}
			IDictionary<string,object> data = (IDictionary<string,object>)JSON.Decode(call.text);
			call.Dispose();
			
			inventory = new Dictionary<int, int>();
			if(data.ContainsKey("inventory")) {
				List<object> productData = data["inventory"] as List<object>;
				foreach(object ob in productData) {
					IDictionary<string, object> obdata = ob as IDictionary<string, object>;
					int id = int.Parse(obdata["id"] as string);
					int amount = int.Parse(obdata["amount"] as string);
					inventory[id] = amount;
				}
			}
			
			if(data.ContainsKey("coins")) {
				gamecoins = int.Parse(data["coins"] as string);
			}
		}
		
		IEnumerator LoadProductList() {
			WWW call = this.CallServer("products/list");			
			yield return call;
			
			if(debug) {
				Debug.Log(call.text);
			}
			IDictionary<string,object> data = (IDictionary<string,object>)JSON.Decode(call.text);
			call.Dispose();
			
			ProcessProductList(data);
		}
		
		public void LoadProductListEditor() {
			WWW call = this.CallServer("products/list");			
			float start = Time.realtimeSinceStartup;
			float wait = 10; // give up after ten seconds
			while(!call.isDone) {
				if(Time.realtimeSinceStartup-start > wait) {
					break;
				}
			}
			
			if(debug) {
				Debug.Log(call.text);
			}
			IDictionary<string,object> data = (IDictionary<string,object>)JSON.Decode(call.text);
			call.Dispose();
			
			ProcessProductList(data);
		}
		
		void ProcessProductList(IDictionary<string, object> data) {
			if(data.ContainsKey("products")) {
				List<GFProduct> p = products;
					products = new List<GFProduct>();
					
					List<object> productData = data["products"] as List<object>;
					foreach(object ob in productData) {
						IDictionary<string, object> obdata = ob as IDictionary<string, object>;
						int id = int.Parse(obdata["id"] as string);
						
						// reuse product object if it already exists
						GFProduct go = p.Find(delegate(GFProduct i) {
							return i.id == id;
						});
						
						if(go==null) {
							go = new GFProduct();
						}
						
						go.name = obdata["name"] as string;
						go.category = obdata["category"] as string;
						go.credits = int.Parse(obdata["credits"] as string);
						go.description = obdata["description"] as string;
						go.gamecoins = int.Parse(obdata["gamecoins"] as string);
						go.id = int.Parse(obdata["id"] as string);
						go.image = obdata["image"] as string;
						go.perunit = int.Parse(obdata["perunit"] as string);
						go.archived = int.Parse(obdata["archived"] as string) == 1;
						
						products.Add(go);
					}
				}
		}

		
		public void OnGUI() {
			if(debug) {
				GUI.Label(new Rect(0, Screen.height-100, 300, 100), debugMessage);
			}
		}
	}
	
	[System.Serializable] 
	public class GFProduct : IJSONEncodeable{
		public string name; 
		public int id;
		public string description;
		public string category;
		public int perunit;
		public string image;
		public Texture2D texture;
		public int gamecoins;
		public int credits;
		public bool archived;
	
		public GFProduct() {
		}
		
		public string ToJSON() {
			IDictionary data = new Dictionary<string, object>();
			data["name"] = name;
			data["id"] = id;
			data["description"] = description;
			data["category"] = category;
			data["perunit"] = perunit;
			data["image"] = image;
			data["gamecoins"] = gamecoins;
			data["credits"] = credits;
			data["archived"] = archived ? 1 : 0;
			return JSON.Encode(data);
		}
	}
	
	public class GFInventoryCall {
		public WWW web;
		public Coroutine complete;
		public bool completed = false;
		public string path;
		
		public IDictionary<string, object> response;
		public bool error = false;
		
		public GFInventoryCall(string cmd, WWW www) {
			web = www;
			path = cmd;
		}
		
		public IEnumerator Complete() {
			yield return web;

			if(GFInventory.instance.debug) Debug.Log(web.text);
			
			response = (IDictionary<string, object>)JSON.Decode(web.text);
			web.Dispose();
			
			if(response.ContainsKey("error")) {
				error = true;
			}
			
			completed = true;
		}
	}
