// Stand-in for the inventory web API that GFInventory calls (index.php?q=...): catalogue, items and coins per player in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class InventoryServer
{
	// Must match GFInventory.hashSecret.
	public static string HashSecret = "this should be any phrase but the same phrase on both the server config and the unity config";

	public class Product { public int Id, Credits, GameCoins, PerUnit; public string Name, Category, Description, Image; public bool Archived; }
	public class Account { public int Coins; public Dictionary<int, int> Items = new Dictionary<int, int>(); }

	public int Port { get; private set; }
	public readonly List<Product> Products = new List<Product>
	{
		new Product { Id = 1, Name = "Honey Pot", Category = "item", Description = "Slows the enemies in its area", GameCoins = 100, Credits = 5, PerUnit = 1 },
		new Product { Id = 2, Name = "Fire Wall", Category = "item", Description = "Burns the enemies that cross it", GameCoins = 150, Credits = 7, PerUnit = 1 },
		new Product { Id = 3, Name = "Hail Storm", Category = "item", Description = "Hits every enemy on the field", GameCoins = 200, Credits = 9, PerUnit = 1 },
		new Product { Id = 4, Name = "Super Bless", Category = "item", Description = "Strengthens all towers for a while", GameCoins = 120, Credits = 6, PerUnit = 3 },
		new Product { Id = 5, Name = "Super Haste", Category = "item", Description = "Towers fire faster for a while", GameCoins = 120, Credits = 6, PerUnit = 3 },
		new Product { Id = 6, Name = "Pot of Gold", Category = "coins", Description = "500 gold", GameCoins = -500, Credits = 10, PerUnit = 1 },
	};
	// Per player: the fbid of a test-mode call, else the one default player.
	public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

	HttpListener m_Listener;

	public InventoryServer(int a_Port)
	{
		if (a_Port == 0)
		{
			// HttpListener cannot bind port 0: borrow a free one.
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			a_Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = a_Port;
		m_Listener = new HttpListener();
		m_Listener.Prefixes.Add("http://127.0.0.1:" + a_Port + "/");
		m_Listener.Start();
		Thread thread = new Thread(Loop);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		try { m_Listener.Close(); } catch (Exception) { }
	}

	void Loop()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = m_Listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				NameValueCollection form = new NameValueCollection();
				if (context.Request.HasEntityBody)
				{
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					{
						form = HttpUtility.ParseQueryString(reader.ReadToEnd());
					}
				}
				string reply;
				lock (this)
				{
					reply = Handle(context.Request.QueryString["q"], context.Request.QueryString["fbid"] ?? string.Empty, form);
				}
				StandInServer.Log("<< " + context.Request.Url + "\n>> " + reply);
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				StandInServer.Log("inventory request failed: " + e.Message);
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}
	}

	// Replies are compact JSON whose every value is a string, as GFInventory's JSON.Decode reads it.
	public string Handle(string a_Command, string a_Player, NameValueCollection a_Form)
	{
		Account account;
		if (!Accounts.TryGetValue(a_Player, out account))
		{
			Accounts[a_Player] = account = new Account();
		}

		switch (a_Command)
		{
			case "products/list":
				return "{\"products\":[" + string.Join(",", Products.Select(p => Object(
					"id", p.Id, "name", p.Name, "category", p.Category, "credits", p.Credits, "description", p.Description,
					"gamecoins", p.GameCoins, "image", p.Image ?? string.Empty, "perunit", p.PerUnit, "archived", p.Archived ? 1 : 0))) + "]}";
			case "item/inventory":
				return "{\"inventory\":[" + string.Join(",", account.Items.Where(i => i.Value > 0).Select(i => Object("id", i.Key, "amount", i.Value))) +
					"],\"coins\":\"" + account.Coins + "\"}";
			case "item/use":
			{
				int id, amount, have;
				if (!int.TryParse(a_Form["productID"], out id) || !int.TryParse(a_Form["amount"], out amount) || amount < 1)
					return Error("bad request");
				if (!account.Items.TryGetValue(id, out have) || have < amount)
					return Error("not enough items");
				account.Items[id] = have - amount;
				return Object("id", id, "amount", have - amount);
			}
			case "item/purchase":
			{
				int id, amount, have;
				if (!int.TryParse(a_Form["productID"], out id) || !int.TryParse(a_Form["amount"], out amount) || amount < 1)
					return Error("bad request");
				Product p = Products.FirstOrDefault(x => x.Id == id);
				if (p == null || p.Archived || p.GameCoins <= 0)
					return Error("not for sale");
				if (account.Coins < p.GameCoins * amount)
					return Error("not enough coins");
				account.Coins -= p.GameCoins * amount;
				account.Items.TryGetValue(id, out have);
				account.Items[id] = have + p.PerUnit * amount;
				return Object("id", id, "amount", account.Items[id], "coins", account.Coins);
			}
			case "item/awardcoins":
			{
				int amount;
				string time = a_Form["time"] ?? string.Empty;
				if (!int.TryParse(a_Form["amount"], out amount))
					return Error("bad request");
				if (a_Form["hash"] != Md5Hex(amount + "-" + time + "-" + HashSecret))
					return Error("bad hash");
				account.Coins += amount;
				return Object("coins", account.Coins);
			}
		}
		return Error("unknown command");
	}

	static string Error(string a_Message)
	{
		return Object("error", a_Message);
	}

	static string Object(params object[] a_KeysAndValues)
	{
		StringBuilder sb = new StringBuilder("{");
		for (int i = 0; i < a_KeysAndValues.Length; i += 2)
		{
			if (i > 0) sb.Append(',');
			sb.Append('"').Append(a_KeysAndValues[i]).Append("\":\"").Append(Escape(a_KeysAndValues[i + 1].ToString())).Append('"');
		}
		return sb.Append('}').ToString();
	}

	static string Escape(string a_Text)
	{
		return a_Text.Replace("\\", "\\\\").Replace("\"", "\\\"");
	}

	static string Md5Hex(string a_Text)
	{
		using (MD5 md5 = MD5.Create())
		{
			return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(a_Text)).Select(b => b.ToString("x2")));
		}
	}
}
