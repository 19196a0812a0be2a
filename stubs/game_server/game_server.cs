// Stand-in for the game's HTTP server, as the scripts use it: a small console program bound to
// 127.0.0.1 on the port its command line gives. Players are kept in memory, and in a file between
// starts when --players names one; its settings, prices and tank rows are in game_server.txt beside
// it. Every answer is computed from the request and the player's record.
//   game_server --port N [--busy N] [--minute SECONDS] [--data FILE] [--players FILE]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

public class game_server
{
	class tank_state
	{
		public int[] ammo = new int[5];
		public int damaged, in_repair, item;
		public int[] level = { 1, 1, 1, 1 };
		public DateTime repair_end, upgrade_end;
	}
	class player
	{
		public int id, mark, coin, gem, exp, oil, cur_tank;
		public string name;
		public bool rated;
		public List<int> owned = new List<int>();
		public tank_state[] tanks = Enumerable.Range(0, 16).Select(i => new tank_state()).ToArray();
	}

	Dictionary<string, string> conf = new Dictionary<string, string>();
	List<string[]> rows = new List<string[]>();
	Dictionary<int, player> players = new Dictionary<int, player>();
	Dictionary<int, player> pending = new Dictionary<int, player>();
	int next_id = 1001, busy;
	double minute = 60;
	string self, kept;
	static JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
	Random random = new Random();

	public static void Main(string[] args)
	{
		int port = 0;
		game_server s = new game_server();
		string data = Path.Combine(AppContext.BaseDirectory, "game_server.txt");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--busy") s.busy = int.Parse(args[i + 1]);
			else if (args[i] == "--minute") s.minute = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--players") s.kept = args[i + 1];
		}
		if (port == 0) { Console.Error.WriteLine("usage: game_server --port N [--busy N] [--minute SECONDS] [--data FILE] [--players FILE]"); Environment.Exit(2); }
		s.load(data);
		s.serve(port);
	}

	void load(string file)
	{
		foreach (string line in File.ReadAllLines(file))
		{
			if (line.StartsWith("#") || !line.Contains("=")) continue;
			string key = line.Substring(0, line.IndexOf('=')), value = line.Substring(line.IndexOf('=') + 1);
			if (key == "tank") rows.Add(value.Split(',')); else conf[key] = value;
		}
		if (kept == null || !File.Exists(kept)) return;
		players = JsonSerializer.Deserialize<Dictionary<int, player>>(File.ReadAllText(kept), fields);
		next_id = players.Keys.DefaultIfEmpty(next_id - 1).Max() + 1;
	}
	int num(string key) { return int.Parse(conf[key]); }
	double real(string key) { return double.Parse(conf[key], CultureInfo.InvariantCulture); }
	string address(string key) { return conf[key].StartsWith("/") ? self + conf[key].Substring(1) : conf[key]; }

	void serve(int port)
	{
		self = "http://127.0.0.1:" + port + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(self);
		listener.Start();
		Console.WriteLine("game server stand-in at " + self);
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			string body = new StreamReader(c.Request.InputStream).ReadToEnd();
			Dictionary<string, string> form = body.Split('&').Where(p => p.Contains("="))
				.ToDictionary(p => WebUtility.UrlDecode(p.Substring(0, p.IndexOf('='))), p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1)));
			string name = c.Request.Url.AbsolutePath.Trim('/'), answer;
			lock (this)
			{
				answer = answer_to(name, form, c.Request.HttpMethod);
				if (kept != null) File.WriteAllText(kept, JsonSerializer.Serialize(players, fields));
			}
			if (answer == null) { c.Response.StatusCode = 404; answer = "no such request"; }
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}
	}

	int minutes_left(DateTime end) { return Math.Max(0, (int)Math.Ceiling((end - DateTime.UtcNow).TotalSeconds / minute)); }
	string ammo(tank_state t) { return string.Join(",", t.ammo); }
	string repair(tank_state t) { return t.damaged + "," + t.in_repair; }
	string upgrade(tank_state t) { return string.Join(",", t.level) + "," + t.item; }
	// Repairs and upgrades whose time is over are done.
	void finish_due(player p)
	{
		foreach (tank_state t in p.tanks)
		{
			if (t.in_repair == 1 && minutes_left(t.repair_end) == 0) { t.damaged = 0; t.in_repair = 0; }
			if (t.item != 0 && minutes_left(t.upgrade_end) == 0) { t.level[t.item - 1]++; t.item = 0; }
		}
	}

	string answer_to(string request, Dictionary<string, string> f, string method)
	{
		if (request == "game_rating" && method == "GET") return address("rating_url");
		if (request == "pay" || request.StartsWith("update_page") || request == "rating_page") return "the " + request + " page";
		string v;
		if (!f.TryGetValue("game_code", out v) || v != conf["game_code"]) return "fuckyou";
		int id = f.ContainsKey("player_id") ? int.Parse(f["player_id"]) : 0;
		switch (request)
		{
			case "check_version":
				return f["player_version"] == conf["version"] ? "ok" : address("update_url") + f["player_platform"];
			case "get_server":
				if (busy > 0) { busy--; return "retry"; }
				int mark = int.Parse(f["player_mark"]);
				player q;
				if (id == 0 && mark == 0)
				{
					q = new player { id = next_id++, mark = random.Next(1, 1000000), name = f["player_name"] };
					pending[q.id] = q;
				}
				else if (!players.TryGetValue(id, out q) || q.mark != mark) return "cheat";
				return q.id + "/" + self.Substring(7).TrimEnd('/') + "/" + q.mark + "/" + q.name + "/" + conf["server_id"];
			case "creat_player":
				player n;
				if (!pending.TryGetValue(id, out n)) return "fuckyou";
				pending.Remove(id);
				n.coin = num("start_coin"); n.gem = num("start_gem"); n.oil = num("start_oil");
				n.owned.Add(0);
				players[id] = n;
				return "done!";
			case "game_start":
				return string.Join("/", conf["oil_price"], conf["repair_finish_price"], conf["upgrade_price"], conf["upgrade_finish_price"], conf["masters"],
					conf["nuke_reload_time"], conf["dead_time"], conf["reborn_price"], conf["score_multi"], conf["exp_multi"], conf["fight_oil"]);
			case "all_tank":
				return string.Join("/", rows.Select(r => string.Join(",", r)));
		}
		player p;
		if (!players.TryGetValue(id, out p)) return "fuckyou";
		finish_due(p);
		int tank_id = f.ContainsKey("player_cur_tank") ? int.Parse(f["player_cur_tank"]) : f.ContainsKey("tank_id") ? int.Parse(f["tank_id"]) : p.cur_tank;
		if (tank_id < 0 || tank_id > 15) return "fuckyou";
		string[] row = rows[tank_id];
		tank_state t = p.tanks[tank_id];
		bool owned = p.owned.Contains(tank_id);
		switch (request)
		{
			case "all_player_data":
				return string.Join("?", p.tanks.Select(ammo)) + "/" + p.coin + "/" + p.gem + "/" + p.exp + "/" + p.oil + "/" + p.cur_tank + "/"
					+ string.Join(",", p.owned) + "/" + string.Join("?", p.tanks.Select(repair)) + "/" + string.Join("?", p.tanks.Select(upgrade));
			case "buy_tank":
				int price = int.Parse(row[6]);
				bool coins = row[5] == "0";
				if (owned || p.exp < int.Parse(row[19]) || (coins ? p.coin : p.gem) < price) return "fuckyou";
				if (coins) p.coin -= price; else p.gem -= price;
				p.owned.Add(tank_id);
				p.cur_tank = tank_id;
				return p.coin + "/" + p.gem + "/" + string.Join(",", p.owned);
			case "refresh_oil":
				return p.oil.ToString();
			case "buy_oil":
				if (p.gem < num("oil_price") || p.oil >= 12) return "fuckyou";
				p.gem -= num("oil_price");
				p.oil = 12;
				return p.gem + "/" + p.oil;
			case "rating_oil":
				if (p.rated) return "fuckyou";
				p.rated = true;
				p.oil = 12;
				return p.oil.ToString();
			case "buy_ammo":
				int type = int.Parse(f["ammo_type"]), cost = int.Parse(row[10 + type]);
				bool by_coin = type == 0 || type == 2;
				if (!owned || type < 0 || type > 4 || (by_coin ? p.coin : p.gem) < cost) return "fuckyou";
				if (by_coin) p.coin -= cost; else p.gem -= cost;
				t.ammo[type] += num("ammo_pack");
				return p.coin + "/" + p.gem + "/" + ammo(t) + "/" + tank_id;
			case "repair":
				if (!owned || t.damaged == 0 || t.in_repair == 1 || p.coin < int.Parse(row[7])) return "fuckyou";
				p.coin -= int.Parse(row[7]);
				t.in_repair = 1;
				t.repair_end = DateTime.UtcNow.AddSeconds(int.Parse(row[8]) * minute);
				return p.coin + "/" + repair(t) + "/" + minutes_left(t.repair_end) + "/" + tank_id;
			case "finish_repair":
				int fix = (int)(real("repair_finish_price") * minutes_left(t.repair_end) + 1);
				if (t.in_repair == 0 || p.gem < fix) return "fuckyou";
				p.gem -= fix;
				t.damaged = 0; t.in_repair = 0; t.repair_end = DateTime.UtcNow;
				return p.gem + "/" + repair(t) + "/0/" + tank_id;
			case "refresh_repair":
				return string.Join("/", p.tanks.Select(repair)) + "?" + string.Join("/", p.tanks.Select(x => x.in_repair == 1 ? minutes_left(x.repair_end) : 0));
			case "refresh_upgrade":
				return string.Join("/", p.tanks.Select(upgrade)) + "?" + string.Join("/", p.tanks.Select(x => x.item != 0 ? minutes_left(x.upgrade_end) : 0));
			case "upgrade":
				int item = int.Parse(f["upgrade_item"]);
				if (!owned || item < 0 || item > 3 || t.item != 0 || t.level[item] > 7) return "fuckyou";
				int level = t.level[item], charge = int.Parse(row[15 + item]) * level * num("upgrade_price") * level;
				if (p.coin < charge) return "fuckyou";
				p.coin -= charge;
				t.item = item + 1;
				t.upgrade_end = DateTime.UtcNow.AddSeconds(num("upgrade_minutes") * level * minute);
				return p.coin + "/" + upgrade(t) + "/" + minutes_left(t.upgrade_end) + "/" + tank_id;
			case "finish_upgrade":
				int finish = (int)(real("upgrade_finish_price") * minutes_left(t.upgrade_end) + 1);
				if (t.item == 0 || p.gem < finish) return "fuckyou";
				p.gem -= finish;
				t.level[t.item - 1]++;
				t.item = 0;
				return p.gem + "/" + upgrade(t) + "/0/" + tank_id;
			case "refresh_money":
				return p.coin + "/" + p.gem;
			case "use_oil_ingame":
				if (p.oil < num("fight_oil")) return "-99";
				p.oil -= num("fight_oil");
				return p.oil.ToString();
			case "fix_tank_ingame":
				if (p.gem < int.Parse(row[9])) return "-999";
				p.gem -= int.Parse(row[9]);
				return p.gem.ToString();
			case "reborn":
				if (p.gem < num("reborn_price")) return "-999";
				p.gem -= num("reborn_price");
				return p.gem.ToString();
			case "battle_end":
				string[] used = { "player_ammo_direct_coin", "player_ammo_direct_gem", "player_ammo_bomb_coin", "player_ammo_bomb_gem", "player_ammo_nuke_gem" };
				for (int i = 0; i < 5; i++) t.ammo[i] = Math.Max(0, t.ammo[i] - int.Parse(f[used[i]]));
				int score = int.Parse(f["player_score"]);
				p.coin += (int)(score * num("score_multi") * ((p.exp + num("exp_multi") + 0.1) / num("exp_multi")) + 150);
				if (p.exp < 1000) p.exp += score + 1;
				t.damaged = Math.Min(160, t.damaged + int.Parse(f["player_dead"]) * num("damage_per_death"));
				return p.coin + "/" + p.exp + "/" + repair(t) + "/" + ammo(t) + "/" + tank_id;
		}
		return null;
	}
}
