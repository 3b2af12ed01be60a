// Stand-in for CotcSdk's Cloud and Gamer (XtraLife cloud client): the server is an in-process store kept in a
// JSON file (<data>/cloud.json, or the file GAME_CLOUD names), reachable only while the internet is.
using System;
using System.IO;
using UnityEngine;

namespace CotcSdk
{
	// The server side: {"gamers":{id:{"secret","network","networkid","profile",
	// "domains":{domain:{"vfs":{key:value},"balance":{unit:amount}}}}}}
	static class Server
	{
		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_CLOUD");
				return string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "cloud.json") : path;
			}
		}

		// Runs one request on the stored data and saves it; without a connection it fails with a network error.
		internal static Promise<T> Call<T>(Func<Bundle, T> request)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
				return new Promise<T>(default(T), new CotcException(ErrorCode.NetworkError, "Network unreachable", Bundle.CreateObject()));
			string path = Path.GetFullPath(FilePath);
			// The whole store is read before and written after each request, so a request that
			// throws CotcException leaves the file as it was.
			Bundle db = File.Exists(path) ? Bundle.FromJson(File.ReadAllText(path)) : Bundle.CreateObject();
			try
			{
				T result = request(db);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, db.ToJson());
				return new Promise<T>(result, null);
			}
			catch (CotcException e)
			{
				return new Promise<T>(default(T), e);
			}
		}

		internal static CotcException Error(string name, string message)
		{
			return new CotcException(ErrorCode.ServerError, message, Bundle.CreateObject("name", name, "message", message));
		}

		internal static Bundle Child(Bundle parent, string key)
		{
			if (!parent.Has(key)) parent[key] = Bundle.CreateObject();
			return parent[key];
		}

		internal static Bundle Record(Bundle db, Gamer gamer)
		{
			Bundle record = Child(db, "gamers")[gamer.GamerId];
			if (record["secret"] != gamer.GamerSecret) throw Error("BadGamerCredentials", "Unknown gamer or wrong secret");
			return record;
		}

		internal static Bundle Domain(Bundle db, Gamer gamer, string domain, string part)
		{
			return Child(Child(Child(Record(db, gamer), "domains"), domain), part);
		}

		internal static string FindGamer(Bundle db, string network, string networkId)
		{
			foreach (var g in Child(db, "gamers").AsDictionary())
				if (g.Value["network"] == network && g.Value["networkid"] == networkId) return g.Key;
			return null;
		}

		// The server checks a network's token with that network; Facebook's is the Facebook stand-in's signed-in user.
		internal static string NetworkUser(string network, string networkSecret)
		{
			Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
			// Only the "facebook" network is accepted, and only with the exact token string of
			// Facebook.Unity.AccessToken.CurrentAccessToken; any other network name fails as
			// InvalidNetworkToken whatever its secret.
			if (network != "facebook" || token == null || token.TokenString != networkSecret)
				throw Error("InvalidNetworkToken", "The " + network + " token is not valid");
			return token.UserId;
		}

		internal static Gamer Gamer(Bundle db, string id)
		{
			Bundle record = Child(db, "gamers")[id];
			Bundle props = Bundle.CreateObject("gamer_id", id, "gamer_secret", record["secret"]);
			props["network"] = record["network"];
			props["networkid"] = record["networkid"];
			props["profile"] = record["profile"].Clone();
			return new Gamer(props);
		}
	}

	public class Cloud
	{
		public static Promise<Cloud> Setup() { return new Promise<Cloud>(new Cloud(), null); }

		public Promise<Gamer> LoginAnonymously()
		{
			return Server.Call(db => Register(db, "anonymous", null));
		}

		public Promise<Gamer> ResumeSession(string gamerId, string gamerSecret)
		{
			return Server.Call(db =>
			{
				if (Server.Child(db, "gamers")[gamerId]["secret"] != gamerSecret)
					throw Server.Error("BadGamerCredentials", "Unknown gamer or wrong secret");
				return Server.Gamer(db, gamerId);
			});
		}

		// Logs in with a social network account, registering it the first time.
		public Promise<Gamer> Login(string network, string networkId, string networkSecret)
		{
			return Server.Call(db =>
			{
				if (Server.NetworkUser(network, networkSecret) != networkId)
					throw Server.Error("InvalidNetworkToken", "The token is not " + networkId + "'s");
				string id = Server.FindGamer(db, network, networkId);
				return id != null ? Server.Gamer(db, id) : Register(db, network, networkId);
			});
		}

		public Promise<Done> UserExists(string network, string networkId)
		{
			return Server.Call(db =>
			{
				if (Server.FindGamer(db, network, networkId) == null) throw Server.Error("UserNotFound", "No such " + network + " user");
				return new Done();
			});
		}

		static Gamer Register(Bundle db, string network, string networkId)
		{
			Bundle gamers = Server.Child(db, "gamers");
			// Ids here are sequential from the stored gamer count: with two gamers stored, the
			// next id is "000000000000000000000003".
			string id = (gamers.AsDictionary().Count + 1).ToString("x24");
			Bundle record = Bundle.CreateObject("secret", Guid.NewGuid().ToString("N"), "network", network);
			record["networkid"] = networkId ?? id;
			record["profile"] = Bundle.CreateObject("displayName", "Guest");
			gamers[id] = record;
			return Server.Gamer(db, id);
		}
	}

	public class PropertiesObject
	{
		internal readonly Bundle Props;
		internal PropertiesObject(Bundle props) { Props = props; }
		public Bundle this[string key] { get { return Props[key]; } }
		public override string ToString() { return Props.ToJson(); }
	}

	public class Done : PropertiesObject
	{
		internal Done() : base(Bundle.CreateObject("done", 1)) { }
	}

	// Holds the balance after the transaction: result["Mana"].
	public sealed class TransactionResult : PropertiesObject
	{
		internal TransactionResult(Bundle balance) : base(balance) { }
	}

	public class Gamer : PropertiesObject
	{
		internal Gamer(Bundle props) : base(props) { }
		public string GamerId { get { return Props["gamer_id"]; } }
		public string GamerSecret { get { return Props["gamer_secret"]; } }
		public GamerVfs GamerVfs { get { return new GamerVfs(this, "private"); } }
		public GamerTransactions Transactions { get { return new GamerTransactions(this, "private"); } }
		public GamerProfileMethods Profile { get { return new GamerProfileMethods(this); } }
		public GamerAccountMethods Account { get { return new GamerAccountMethods(this); } }
		/// <summary>
		/// Opens no connection and ignores the domain: the returned loop never raises
		/// ReceivedEvent, whereas the SDK's loop receives the messages the server sends to the
		/// gamer.
		/// </summary>
		public DomainEventLoop StartEventLoop(string domain = "private") { return new DomainEventLoop(); }
	}

	// Key/value storage of a gamer in a domain. GetValue answers {"result":{key:value}}.
	public class GamerVfs
	{
		readonly Gamer gamer;
		readonly string domain;
		internal GamerVfs(Gamer gamer, string domain) { this.gamer = gamer; this.domain = domain; }

		public GamerVfs Domain(string domain) { return new GamerVfs(gamer, domain); }

		public Promise<Bundle> GetValue(string key)
		{
			return Server.Call(db =>
			{
				Bundle vfs = Server.Domain(db, gamer, domain, "vfs");
				if (!vfs.Has(key)) throw Server.Error("KeyNotFound", "The key " + key + " is not found");
				return Bundle.CreateObject("result", Bundle.CreateObject(key, vfs[key].Clone()));
			});
		}

		public Promise<Done> SetValue(string key, Bundle value)
		{
			return Server.Call(db =>
			{
				Server.Domain(db, gamer, domain, "vfs")[key] = value.Clone();
				return new Done();
			});
		}

		public Promise<Done> DeleteValue(string key)
		{
			return Server.Call(db =>
			{
				Server.Domain(db, gamer, domain, "vfs").AsDictionary().Remove(key);
				return new Done();
			});
		}
	}

	// Balances of a gamer in a domain: a transaction adds amounts per unit; no balance may go below zero.
	public class GamerTransactions
	{
		readonly Gamer gamer;
		readonly string domain;
		internal GamerTransactions(Gamer gamer, string domain) { this.gamer = gamer; this.domain = domain; }

		public GamerTransactions Domain(string domain) { return new GamerTransactions(gamer, domain); }

		public Promise<Bundle> Balance()
		{
			return Server.Call(db => Server.Domain(db, gamer, domain, "balance").Clone());
		}

		public Promise<TransactionResult> Post(Bundle transaction, string description = null)
		{
			return Server.Call(db =>
			{
				Bundle balance = Server.Domain(db, gamer, domain, "balance");
				Bundle after = balance.Clone();
				foreach (var unit in transaction.AsDictionary())
				{
					after[unit.Key] = after[unit.Key].AsInt() + unit.Value.AsInt();
					if (after[unit.Key].AsInt() < 0) throw Server.Error("BalanceInsufficient", "Not enough " + unit.Key);
				}
				Server.Child(Server.Child(Server.Record(db, gamer), "domains"), domain)["balance"] = after;
				return new TransactionResult(after.Clone());
			});
		}
	}

	public class GamerProfileMethods
	{
		readonly Gamer gamer;
		internal GamerProfileMethods(Gamer gamer) { this.gamer = gamer; }

		public Promise<Done> Set(Bundle data)
		{
			return Server.Call(db =>
			{
				Bundle profile = Server.Child(Server.Record(db, gamer), "profile");
				foreach (var field in data.AsDictionary()) profile[field.Key] = field.Value.Clone();
				return new Done();
			});
		}
	}

	public class GamerAccountMethods
	{
		readonly Gamer gamer;
		internal GamerAccountMethods(Gamer gamer) { this.gamer = gamer; }

		// Links an anonymous account to a social network; networkId may be empty, the token tells it.
		public Promise<Done> Convert(string network, string networkId, string networkSecret)
		{
			return Server.Call(db =>
			{
				Bundle record = Server.Record(db, gamer);
				string user = Server.NetworkUser(network, networkSecret);
				if (record["network"] != "anonymous") throw Server.Error("AlreadyConverted", "The account is already linked");
				if (Server.FindGamer(db, network, user) != null) throw Server.Error("UserExists", "This " + network + " user has an account");
				record["network"] = gamer.Props["network"] = network;
				record["networkid"] = gamer.Props["networkid"] = user;
				return new Done();
			});
		}
	}

	public delegate void EventLoopHandler(DomainEventLoop sender, EventLoopArgs e);

	public class EventLoopArgs
	{
		public Bundle Message { get; internal set; }
	}

	// Delivers messages sent to the gamer in a domain; nothing in the game sends any.
	public class DomainEventLoop
	{
		public event EventLoopHandler ReceivedEvent;
		// A stopped loop delivers nothing more.
		public void Stop() { ReceivedEvent = null; }
	}
}
