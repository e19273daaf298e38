// A two-player ride: the test plays the other player. It answers the Game Center stand-in's matchmaking on a loopback UDP port
// (as the other process would), reads the packets the game sends to it, and hands the game the other player's packets through
// MultiplayerManager.ReceivePacket, as the stand-in does on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

class Peer : IDisposable
{
	const int GamePort = 47801, PeerPort = 47802;
	readonly UdpClient socket;
	readonly IPEndPoint game = new IPEndPoint(IPAddress.Loopback, GamePort);
	public readonly List<byte[]> Received = new List<byte[]>();

	// The game's Game Center finds this peer (the ports are read once per process, at the first search).
	public Peer()
	{
		// The ports are read once per process, so every Peer in a run must use the same two.
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", GamePort.ToString());
		Environment.SetEnvironmentVariable("GAMECENTER_PEER_PORT", PeerPort.ToString());
		socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, PeerPort));
	}

	public void Dispose()
	{
		// Frees the peer port for the next test; the tests run one at a time.
		socket.Dispose();
	}

	// The stand-in's datagrams: 1 Hello(search, alias) is answered 2 Ack(search, alias); 3 Data(class, method, bytes) is a packet.
	void Read()
	{
		while (socket.Available > 0) {
			IPEndPoint from = null;
			// Drains every datagram waiting, answering as the other process would.
			BinaryReader reader = new BinaryReader(new MemoryStream(socket.Receive(ref from)));
			byte kind = reader.ReadByte();
			if (kind == 1)
				Datagram(2, w => { w.Write(reader.ReadInt32()); w.Write("Peer"); });
			else if (kind == 3) {
				// The class and method names are skipped; the payload follows as a length and its
				// bytes.
				reader.ReadString();
				reader.ReadString();
				Received.Add(reader.ReadBytes(reader.ReadInt32()));
			}
		}
	}

	void Datagram(byte kind, Action<BinaryWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(kind);
		if (write != null)
			write(writer);
		socket.Send(stream.ToArray(), (int)stream.Length, game);
	}

	// Leaves the match as the stand-in does on disconnectFromMatch.
	public void Bye()
	{
		Datagram(4, null);
	}

	// Frames, each with a moment for the stand-in's receiving thread to post what came in.
	public void Step(float seconds)
	{
		for (float t = 0; t < seconds; t += Commands.FrameTime) {
			// Gives the receiving thread a moment to post what came in before the frame runs.
			System.Threading.Thread.Sleep(1);
			Commands.Step();
			Read();
		}
	}

	public void Until(Func<bool> condition, float seconds, string what)
	{
		// The condition is checked before each frame; the assert fails once the given seconds pass
		// without it.
		for (float t = 0; !condition(); t += Commands.FrameTime) {
			Assert.True(t < seconds, what + "\n" + string.Join("\n", Commands.Screen()));
			Step(Commands.FrameTime);
		}
	}

	public List<ByteStream> Packets(PacketType type)
	{
		Read();
		// A payload starts with its packet type as an int; deserializing it first leaves the
		// stream at the first value.
		return Received.Where(b => BitConverter.ToInt32(b, 0) == (int)type).Select(b => {
			ByteStream stream = new ByteStream(b);
			int skip = 0;
			stream.Deserialize(ref skip);
			return stream;
		}).ToList();
	}

	public void WaitFor(PacketType type, float seconds)
	{
		Until(() => Packets(type).Count > 0, seconds, "the game never sent " + type);
	}

	public void Send(PacketType type, params object[] values)
	{
		ByteStream stream = new ByteStream();
		stream.Serialize((int)type);
		foreach (object v in values) {
			// Values go out in the given order; anything not int, float or string must be a
			// Quaternion, or the cast throws.
			if (v is int)
				stream.Serialize((int)v);
			else if (v is float)
				stream.Serialize((float)v);
			else if (v is string)
				stream.Serialize((string)v);
			else
				stream.Serialize((Quaternion)v);
		}
		MultiplayerManager.ReceivePacket(stream.Bytes);
	}
}

public class TwoPlayerTests
{
	// Play, Multiplayer, and the match with the peer up to its start.
	static void Match(Peer peer)
	{
		Start.Title();
		Ride.Choose("Play");
		Ride.Choose("Multiplayer");

		// Handshake: this game is the server (the higher seed), then the clock sync the client would run.
		peer.WaitFor(PacketType.OPPONENT_READY, 5);
		// A seed of -1000 is lower than the game's, so the game becomes the server.
		peer.Send(PacketType.OPPONENT_READY, -1000f, 0, 1001, 0);
		peer.Send(PacketType.OPPONENT_READY_ACK, "Peer");
		peer.Step(.5f);
		Assert.True(MultiplayerManager.i.isServer);
		peer.Send(PacketType.CLOCK_SYNC);
		Start.Until(() => Application.loadedLevelName == "Game", 10, "the ride never loaded");

		// Once both are in the game the match begins: the start time (after the how-to-play texts) is agreed.
		peer.WaitFor(PacketType.OPPONENT_IN_GAME, 5);
		peer.Send(PacketType.OPPONENT_IN_GAME);
		peer.WaitFor(PacketType.MATCH_START_TIME, 20);
		peer.Send(PacketType.MATCH_START_TIME);
		peer.Step(.5f);
		Assert.True(MultiplayerManager.i.MatchReady());
	}

	[Fact]
	public void TwoPlayersAreMatchedRideTheSameTrafficWinRematchAndSeeTheOtherLeave()
	{
		using (Peer peer = new Peer()) {
			Match(peer);
			Assert.Single(peer.Packets(PacketType.PRE_SPAWN_OBJECTS));
			Motorcycle bike = GameManager.i.Player, opponent = GameManager.i.Opponent;
			// The other player's bike goes on layer 23.
			Assert.Equal(23, opponent.gameObject.layer);
			Assert.True(Start.Shows("Text: Peer"));

			// The other saying again that it is in the game is answered once, not back and forth.
			peer.Received.Clear();
			peer.Send(PacketType.OPPONENT_IN_GAME);
			peer.Send(PacketType.OPPONENT_IN_GAME);
			peer.Step(.2f);
			// Two repeats from the other get a single answer.
			Assert.Single(peer.Packets(PacketType.OPPONENT_IN_GAME));

			// The other's spawn comes here and is not sent back.
			peer.Received.Clear();
			// Car 29 spawns half a second ahead of the shared clock.
			peer.Send(PacketType.SPAWN_OBJECT, 0, 29, 3, .5f, 0f, 0f, NetworkTime.Time() + .5f);
			peer.Step(1);
			Assert.True(HighwayManager.i.CarsList[29].IsAlive());
			Assert.DoesNotContain(peer.Packets(PacketType.SPAWN_OBJECT), p => {
				int type = 0, index = 0;
				p.Deserialize(ref type);
				p.Deserialize(ref index);
				return index == 29;
			});

			// The other brakes and falls behind: the distance shows. Left brakes here too.
			for (int i = 0; i < 60; i++) {
				// Sixty updates with the other 30 units behind at 105 keep it falling back.
				peer.Send(PacketType.MOTORCYCLE_UPDATE, NetworkTime.Time(), opponent.transform.position.x, -30f, Quaternion.Euler(0, 180, 0), 105f, 1, 0, 0f);
				peer.Step(Commands.FrameTime);
			}
			Assert.Contains(Commands.Screen(), l => l.StartsWith("Text: ") && l.EndsWith(" ft"));
			float speed = bike.Speed;
			Commands.Hold("left", 1);
			Assert.True(bike.Speed < speed - 1, "braking left the speed at " + bike.Speed);

			// An update after that second without one: the other eases from its place and speed toward the sent ones.
			float offset = opponent.transform.position.z - bike.transform.position.z, opponentSpeed = opponent.Speed;
			peer.Send(PacketType.MOTORCYCLE_UPDATE, NetworkTime.Time(), opponent.transform.position.x, offset - 20f, Quaternion.Euler(0, 180, 0), opponentSpeed - 20f, 0, 0, 0f);
			peer.Step(.25f);
			// A quarter second later the other has moved part of the way: 1 to 10 of the 20 lost
			// speed, 2 to 6 of the 20 units.
			Assert.InRange(opponent.Speed, opponentSpeed - 10, opponentSpeed - 1);
			Assert.InRange(opponent.transform.position.z - bike.transform.position.z, offset - 6, offset - 2);

			Commands.Hold("Escape", .1f);
			// Escape does not pause a two-player ride.
			Assert.False(GameManager.i.Paused);

			// The other's close call counts for the other; then the other crashes and this one wins.
			peer.Send(PacketType.SCORE, 1);
			Assert.Equal("1", GameManager.i.scoreUIAlt.scoreText.text);
			peer.Send(PacketType.CRASH, "Peer smashed into a vehicle");
			Start.UntilShows("Button: Ride Again Button", 10);
			Assert.True(Start.Shows("Text: You Won!") && Start.Shows("Text: Peer smashed into a vehicle"));

			// Ride Again asks for a rematch; when the other wants one too, both ride again.
			Commands.Tap("Ride Again Button");
			peer.WaitFor(PacketType.OPPONENT_WANTS_REMATCH, 2);
			Assert.True(Start.Shows("Text: Waiting for your opponent..."));
			// Cleared so the waits below see only the rematch's packets.
			peer.Received.Clear();
			peer.Send(PacketType.OPPONENT_WANTS_REMATCH);
			peer.WaitFor(PacketType.OPPONENT_IN_GAME, 5);
			peer.Send(PacketType.OPPONENT_IN_GAME);
			peer.WaitFor(PacketType.MATCH_START_TIME, 20);
			peer.Send(PacketType.MATCH_START_TIME);
			Start.Until(() => GameManager.i.GameActive && MultiplayerManager.i.MatchReady(), 10, "no rematch");
			Assert.False(Start.Shows("Text: Waiting for your opponent..."));

			// The other leaves (its Menu): this one wins and sees it left; only Menu is left to tap, back to the title.
			peer.Send(PacketType.DISCONNECT);
			peer.Bye();
			peer.Until(() => Start.Shows("Text: Your opponent left"), 5, "the other never left");
			Assert.True(Start.Shows("Text: You Won!") && Start.Shows("Text: opponent disconnected"));
			Assert.False(Start.Shows("Button: Ride Again Button"));
			Commands.Tap("Menu Button");
			Start.Until(() => Application.loadedLevelName == "Title", 5, "Menu never went to the title");
		}
	}

	[Fact]
	public void TheBackButtonLeavesTheMatchForTheTitle()
	{
		using (Peer peer = new Peer()) {
			Match(peer);
			Vector2 back;
			peer.Until(() => Host.TryFindGuiButton("", out back), 20, "no back button");
			Assert.True(Commands.TapGui(""));
			peer.WaitFor(PacketType.DISCONNECT, 2);
			Start.Until(() => Application.loadedLevelName == "Title", 5, "the back button never left");
		}
	}

	[Fact]
	public void AsTheClientTheGameSetsItsClockByTheServersEvenWhenEveryPingIsTheSame()
	{
		using (Peer peer = new Peer()) {
			Start.Title();
			Ride.Choose("Play");
			Ride.Choose("Multiplayer");
			peer.WaitFor(PacketType.OPPONENT_READY, 5);
			// A seed of 2000 is higher than the game's, so the game becomes the client.
			peer.Send(PacketType.OPPONENT_READY, 2000f, 0, 1001, 0);
			peer.Send(PacketType.OPPONENT_READY_ACK, "Peer");

			// The server answers each time request in the frame it comes, with its clock 100 s ahead.
			int answered = 0;
			peer.Until(() => {
				// Skip(answered) answers each request once; the reply carries the request's number
				// and its sent time plus 100, so every ping looks the same.
				foreach (ByteStream request in peer.Packets(PacketType.TIME_REQUEST).Skip(answered)) {
					int index = 0;
					float sent = 0;
					request.Deserialize(ref index);
					request.Deserialize(ref sent);
					peer.Send(PacketType.TIME_REQUEST, index, sent + 100f);
					answered++;
				}
				return NetworkTime.clockSyncIsComplete;
			}, 10, "the clock never synced");
			Assert.False(MultiplayerManager.i.isServer);
			// The clock delta must be 100 s to two decimal places.
			Assert.Equal(100f, NetworkTime.usedClockDeltaF, 2);
			Start.Until(() => Application.loadedLevelName == "Game", 10, "the ride never loaded");
		}
	}

	[Fact]
	public void TheFirstToThirtyCloseCallsWins()
	{
		using (Peer peer = new Peer()) {
			Match(peer);
			Start.Until(() => GameManager.i.GameActive, 5, "the ride never began");
			for (int score = 1; score <= 30; score++)
				peer.Send(PacketType.SCORE, score);
			Start.UntilShows("Button: Menu Button", 10);
			Assert.True(Start.Shows("Text: You Lost"));
			Assert.Equal(30, GameManager.i.OpponentScore);
		}
	}
}
