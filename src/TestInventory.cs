using UnityEngine;


	public class TestInventory : MonoBehaviour {
	
		private float lastAwesome = -10;
		
		public void OnGUI () {
			GFInventory inv = GFInventory.instance;
		
			GUILayout.BeginVertical();
				foreach(GFProduct product in inv.products) {
					GUILayout.BeginHorizontal();
					
					if(product.texture) {
						GUILayout.Label(product.texture);
					}
					
					GUILayout.Label(product.name);
					
					GUILayout.BeginVertical();
					
					GUILayout.Label("Buy");
					
					if(product.gamecoins>0) {
						if(inv.gamecoins>=product.gamecoins) {
							if(GUILayout.Button(product.gamecoins+" GOLD")) {
								inv.BuyItemWithGameCoins(product);
							}
						} else {
							GUILayout.Label("Not enough gold (need "+product.gamecoins+")");
						}
						
					} else if(product.gamecoins<0) {
						GUILayout.Label("purchase "+(-product.gamecoins)+" GOLD");
					}
					
					if(product.credits>0 && GUILayout.Button(product.credits+" CREDITS")) {
						inv.BuyItemWithCredits(product);
					}
					
					GUILayout.EndVertical();
					
					int amt = inv.GetAmountInInventory(product);
					if(amt>0) {
						GUILayout.Label(amt+" in bag");
					}
					
					GUILayout.EndHorizontal();
				}
			GUILayout.EndVertical();
			
			if(Time.time-lastAwesome>10 && GUI.Button(new Rect(Screen.width-260, Screen.height-60, 250, 50), "Do something awesome for 100 Gold")) {
				inv.AwardGameCoins(100);
				lastAwesome = Time.time;
			}
			
			GUI.Label(new Rect(Screen.width-110, 10, 100, 30), "GOLD: "+GFInventory.instance.gamecoins);
		}
	
}
