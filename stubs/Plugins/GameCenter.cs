// Stand-in for the Prime31 GameCenter plugin (iOS): a signed-in local player whose alias is GAMECENTER_ALIAS (default "Player");
// scores and achievements kept in gamecenter.txt in the data folder; matchmaking with one other process of the game on this
// machine over UDP on 127.0.0.1 (own port GAMECENTER_PORT, the peer's GAMECENTER_PEER_PORT; without them no match is found).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

// The game subscribes to every event below; the stand-in raises only those of a match (found, connected, disconnected).
#pragma warning disable 0067

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable()
	{
		return true;
	}

	public static string playerAlias()
	{
		string alias = Environment.GetEnvironmentVariable("GAMECENTER_ALIAS");
		return string.IsNullOrEmpty(alias) ? "Player" : alias;
	}

	public static void reportAchievement(string identifier, float percentComplete)
	{
		Keep("achievement", identifier, percentComplete);
		Host.Print("Game Center: achievement " + identifier + " " + percentComplete.ToString(CultureInfo.InvariantCulture) + "% complete");
	}

	public static void reportScore(long score, string leaderboardId)
	{
		Keep("score", leaderboardId, score);
	}

	public static void showLeaderboard(string leaderboardId)
	{
		List<string[]> scores = Load().FindAll(entry => entry[0] == "score" && entry[1] == leaderboardId);
		if (scores.Count == 0)
		{
			Host.Print("Leaderboard " + leaderboardId + " has no scores");
			return;
		}
		scores.Sort((a, b) => Value(b) != Value(a) ? Value(b).CompareTo(Value(a)) : string.CompareOrdinal(a[2], b[2]));
		Host.Print("Leaderboard " + leaderboardId + ":");
		for (int i = 0; i < scores.Count; i++)
			Host.Print((i + 1) + ". " + scores[i][2] + " " + scores[i][3]);
	}

	// gamecenter.txt: one line per player and score or achievement, "score|achievement <tab> id <tab> alias <tab> best value"
	static string FilePath()
	{
		return Path.Combine(Application.persistentDataPath, "gamecenter.txt");
	}

	static List<string[]> Load()
	{
		List<string[]> entries = new List<string[]>();
		if (File.Exists(FilePath()))
			foreach (string line in File.ReadAllLines(FilePath()))
				if (line.Length > 0)
					entries.Add(line.Split('\t'));
		return entries;
	}

	static double Value(string[] entry)
	{
		return double.Parse(entry[3], CultureInfo.InvariantCulture);
	}

	static void Keep(string kind, string id, double value)
	{
		List<string[]> entries = Load();
		string alias = playerAlias();
		string[] entry = entries.Find(e => e[0] == kind && e[1] == id && e[2] == alias);
		if (entry == null)
			entries.Add(new string[] { kind, id, alias, value.ToString(CultureInfo.InvariantCulture) });
		else if (value > Value(entry))
			entry[3] = value.ToString(CultureInfo.InvariantCulture);
		File.WriteAllLines(FilePath(), entries.ConvertAll(e => string.Join("\t", e)));
	}
}

public static class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate;
}

// The peer protocol, one datagram each: Hello(search number, alias) from a process that starts searching;
// a searching process that gets a Hello is matched and answers Ack(that search number, alias); a searching process
// that gets the Ack of its current search is matched. So whichever starts first, each side is matched exactly once.
// Data(class, method, bytes) and Bye count only within a match.
public static class GameCenterMultiplayerBinding
{
	const byte Hello = 1, Ack = 2, Data = 3, Bye = 4;
	static readonly object sync = new object();
	static UdpClient socket;
	static IPEndPoint peer;
	static int search;
	static bool searching, matched;
	static string peerAlias;
	static Dictionary<string, MethodInfo> receivers = new Dictionary<string, MethodInfo>();

	public static void showMatchmakerWithFilters(int minPlayers, int maxPlayers, uint playerGroup, uint playerAttributes)
	{
		disconnectFromMatch();	// a new search ends the match in progress, if any
		Host.Print("Game Center matchmaker: searching for an opponent...");
		lock (sync)
		{
			searching = true;
			search++;
			if (Open())
				Send(Hello, writer => { writer.Write(search); writer.Write(GameCenterBinding.playerAlias()); });
		}
	}

	public static void sendRawMessageToAllPeers(string className, string method, byte[] bytes, bool reliably)
	{
		lock (sync)
		{
			if (matched)
				Send(Data, writer => { writer.Write(className); writer.Write(method); writer.Write(bytes.Length); writer.Write(bytes); });
		}
	}

	public static void disconnectFromMatch()
	{
		lock (sync)
		{
			searching = false;
			if (matched)
			{
				matched = false;
				Send(Bye, null);
				Host.Print("Game Center: left the match with " + peerAlias);
			}
		}
	}

	// The socket is made by the first search and stays open for the life of the process.
	static bool Open()
	{
		if (socket != null)
			return true;
		string port = Environment.GetEnvironmentVariable("GAMECENTER_PORT");
		string peerPort = Environment.GetEnvironmentVariable("GAMECENTER_PEER_PORT");
		if (string.IsNullOrEmpty(port) || string.IsNullOrEmpty(peerPort))
			return false;
		socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(port)));
		peer = new IPEndPoint(IPAddress.Loopback, int.Parse(peerPort));
		Thread thread = new Thread(Receive);
		thread.IsBackground = true;
		thread.Start();
		return true;
	}

	static void Send(byte kind, Action<BinaryWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(kind);
		if (write != null)
			write(writer);
		socket.Send(stream.ToArray(), (int)stream.Length, peer);
	}

	static void Receive()
	{
		while (true)
		{
			IPEndPoint from = null;
			byte[] datagram;
			try
			{
				datagram = socket.Receive(ref from);
			}
			catch (SocketException)
			{
				continue;	// Windows reports a Hello sent to a port nobody listens on yet as an error here
			}
			BinaryReader reader = new BinaryReader(new MemoryStream(datagram));
			byte kind = reader.ReadByte();
			lock (sync)
			{
				if (kind == Hello && searching)
				{
					int theirSearch = reader.ReadInt32();
					Matched(reader.ReadString());
					Send(Ack, writer => { writer.Write(theirSearch); writer.Write(GameCenterBinding.playerAlias()); });
				}
				else if (kind == Ack && searching && reader.ReadInt32() == search)
				{
					Matched(reader.ReadString());
				}
				else if (kind == Data && matched)
				{
					string className = reader.ReadString();
					string method = reader.ReadString();
					byte[] bytes = reader.ReadBytes(reader.ReadInt32());
					Host.Post(() => Deliver(className, method, bytes));
				}
				else if (kind == Bye && matched)
				{
					matched = false;
					string alias = peerAlias;
					Host.Post(() => GameCenterMultiplayerManager.PeerDisconnected(alias));
				}
			}
		}
	}

	static void Matched(string alias)
	{
		searching = false;
		matched = true;
		peerAlias = alias;
		Host.Post(() => GameCenterMultiplayerManager.FoundMatch(alias));
	}

	// Runs on the main thread: calls the public static method(byte[]) of the class named className.
	static void Deliver(string className, string method, byte[] bytes)
	{
		string key = className + "." + method;
		MethodInfo receiver;
		if (!receivers.TryGetValue(key, out receiver))
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(className);
				if (type != null)
				{
					receiver = type.GetMethod(method, BindingFlags.Public | BindingFlags.Static, null, new Type[] { typeof(byte[]) }, null);
					break;
				}
			}
			if (receiver == null)
			{
				Host.Print("Game Center: no public static " + key + "(byte[]) to receive a message");
				return;
			}
			receivers[key] = receiver;
		}
		receiver.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { bytes }, null);
	}
}

public static class GameCenterMultiplayerManager
{
	public static event Action<int> matchmakerFoundMatch;
	public static event Action<string> matchmakerFailedEvent;
	public static event Action friendRequestControllerFinished;
	public static event Action<string> playerConnected;
	public static event Action<string> playerConnectionFailed;
	public static event Action<string> playerDisconnected;
	public static event Action inviteRequestWasReceived;
	public static event Action<string> findMatchFailed;
	public static event Action<int> findMatchFinished;
	public static event Action<string> addPlayersToMatchFailed;
	public static event Action<string> findActivityFailed;
	public static event Action<int> findActivityFinished;
	public static event Action matchmakerCancelled;

	internal static void FoundMatch(string alias)
	{
		Host.Print("Game Center matchmaker: matched with " + alias);
		if (playerConnected != null)
			playerConnected(alias);
		if (matchmakerFoundMatch != null)
			matchmakerFoundMatch(2);
	}

	internal static void PeerDisconnected(string alias)
	{
		Host.Print("Game Center: " + alias + " left the match");
		if (playerDisconnected != null)
			playerDisconnected(alias);
	}
}

public class GameCenterScore
{
}
