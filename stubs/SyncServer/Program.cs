// Stand-in for the game's save-sync server (not the real one): users and saves kept in memory only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

class User {
	public string pass;
	public int num;
	public string[] saves = { "", "", "" };
}

static class Program {
	static void Main(string[] args) {
		var users = new Dictionary<string, User>();
		var listener = new HttpListener();
		string prefix = "http://127.0.0.1:" + args[0] + "/";
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("Sync server on " + prefix);
		Console.Out.Flush();
		while (true) {
			var ctx = listener.GetContext();
			string raw = ctx.Request.RawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			var query = new Dictionary<string, string>();
			if (q >= 0)
				foreach (string part in raw.Substring(q + 1).Split('&')) {
					int e = part.IndexOf('=');
					if (e > 0)
						query[Uri.UnescapeDataString(part.Substring(0, e))] = Uri.UnescapeDataString(part.Substring(e + 1));
				}
			query.TryGetValue("log", out string log);
			query.TryGetValue("pass", out string pass);
			string answer;
			bool save = name == "get1.php" || name == "get2.php" || name == "get3.php";
			bool refused = false;
			if (name == "reg.php") {
				if (users.ContainsKey(log))
					answer = "userexists";
				else {
					answer = Guid.NewGuid().ToString("N").Substring(0, 8);
					users[log] = new User { pass = answer };
				}
			} else if (log == null || !users.TryGetValue(log, out User u) || u.pass != pass) {
				answer = "logerror";
				refused = save;
			} else if (name == "getNum.php")
				answer = u.num == 0 ? "" : u.num.ToString();
			else if (name == "chpass.php")
				answer = u.pass = query["npass"];
			else if (name == "set.php") {
				u.saves = new[] { query["s1"], query["s2"], query["s3"] };
				answer = (++u.num).ToString();
			} else if (save)
				answer = u.saves[name[3] - '1'];
			else
				answer = "";
			byte[] body = Encoding.UTF8.GetBytes(answer);
			ctx.Response.StatusCode = refused ? 403 : 200;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}
}
