// Stand-in for the game's database server, which is not here: HTTP GET on 127.0.0.1, the port
// from the first argument (8080 by default), data in memory. Values are escaped path segments:
//   login/EMAIL/HASH               the first sign-in of an e-mail makes its account
//   players/TOKEN/GAME/MINUTES     the players seen in the last minutes
//   friends/TOKEN                  addfriend/TOKEN/NAME                deletefriend/TOKEN/NAME
// Players are {"name": base64 of the name, "avatar": n}; a refusal is an empty 403 or 404.
using System.Net;
using System.Text;

int port = args.Length > 0 ? int.Parse (args [0]) : 8080;
List<Account> accounts = new List<Account> ();
HttpListener listener = new HttpListener ();
listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
listener.Start ();
Console.WriteLine ("Database server on http://127.0.0.1:" + port + "/");

while (true) {
	HttpListenerContext context = listener.GetContext ();
	string[] path = context.Request.RawUrl.Split ('?') [0].Trim ('/').Split ('/').Select (Uri.UnescapeDataString).ToArray ();
	int code = 200;
	string body = "";
	lock (accounts) {
		try {
			body = Answer (path);
		} catch (Refusal refusal) {
			code = refusal.code;
		}
	}
	Console.WriteLine (code + " " + context.Request.RawUrl);
	byte[] bytes = Encoding.UTF8.GetBytes (body);
	context.Response.StatusCode = code;
	context.Response.ContentType = "application/json";
	context.Response.OutputStream.Write (bytes);
	context.Response.Close ();
}

string Answer (string[] path) {
	if (path [0] == "login" && path.Length == 3) {
		Account account = accounts.Find (a => a.email == path [1]);
		if (account == null) {
			account = new Account { email = path [1], hash = path [2], name = path [1].Split ('@') [0], avatar = accounts.Count % 4 };
			accounts.Add (account);
		}
		if (account.hash != path [2]) throw new Refusal (403);
		account.seen = DateTime.UtcNow;
		return "{\"token\":\"" + account.token + "\"," + Player (account).Substring (1);
	}
	Account me = path.Length > 1 ? accounts.Find (a => a.token == path [1]) : null;
	if (me == null) throw new Refusal (403);
	me.seen = DateTime.UtcNow;
	switch (path [0]) {
	case "players" when path.Length == 4:
		double minutes = double.Parse (path [3]);
		return List (accounts.Where (a => a.seen >= DateTime.UtcNow.AddMinutes (-minutes)));
	case "friends" when path.Length == 2:
		return List (me.friends);
	case "addfriend" when path.Length == 3:
		Account friend = accounts.Find (a => a.name == path [2]);
		if (friend == null) throw new Refusal (404);
		if (!me.friends.Contains (friend)) me.friends.Add (friend);
		return "";
	case "deletefriend" when path.Length == 3:
		if (me.friends.RemoveAll (a => a.name == path [2]) == 0) throw new Refusal (404);
		return "";
	}
	throw new Refusal (404);
}

string List (IEnumerable<Account> players) {
	return "[" + string.Join (",", players.Select (Player)) + "]";
}

string Player (Account a) {
	return "{\"name\":\"" + Convert.ToBase64String (Encoding.UTF8.GetBytes (a.name)) + "\",\"avatar\":" + a.avatar + "}";
}

class Account {
	public string email, hash, name;
	public int avatar;
	public string token = Guid.NewGuid ().ToString ("N");
	public DateTime seen;
	public List<Account> friends = new List<Account> ();
}

class Refusal : Exception {
	public int code;
	public Refusal (int code) { this.code = code; }
}
