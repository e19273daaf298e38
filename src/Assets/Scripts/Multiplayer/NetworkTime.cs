/*
 * Estimates the offset between this device's realtimeSinceStartup and the peer's. The client sends
 * clockSyncIterations TIME_REQUEST packets, one at a time, and the server answers each with its
 * own Time(). The client records its send time, the server time and the round trip. It keeps the
 * samples whose ping is near the median, averages their offsets into the static deltas that Time()
 * and TimeMS() add, then sends CLOCK_SYNC. The server's delta stays 0 after ResetLocal, so its
 * clock is the reference. Reset must run before a sync.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkTime : SingletonScript<NetworkTime> {
	public int clockSyncIterations = 9;
	/// <summary>
	/// The minimum gap, in seconds, after a reply before the next request.
	/// </summary>
	public float waitTimePerIteration=0.3f;
	private int sentTimesCount = 0;
	/// <summary>
	/// On the server this counts requests answered; on the client it counts replies recorded.
	/// </summary>
	public int recievedTimesCount = 0;
	private float[] sentTimes;
	private float[] recievedTimes;
	private float[] pings;
	private float recievedLastIteration;
	
	public static int usedClockDelta = 0;
	public static float usedClockDeltaF = 0;
	private bool waitingOnTimeRequest = false;
	public static bool clockSyncIsComplete=false;
	
	public static void SyncWithPeer() {
		SingletonScript<NetworkTime>.i.StartCoroutine("SyncWithPeerHelper");
	}
	
	public static void Reset() {
		SingletonScript<NetworkTime>.i.ResetLocal();
	}
	
	public void ResetLocal() {
		sentTimesCount = 0;
		recievedTimesCount = 0;
		sentTimes = null;
		recievedTimes = null;
		pings = null;
		recievedLastIteration=0;
		usedClockDelta = 0;
		usedClockDeltaF = 0;
		waitingOnTimeRequest=false;
		clockSyncIsComplete=false;
	}
	
	IEnumerator SyncWithPeerHelper() {
		sentTimes = new float[clockSyncIterations];
		recievedTimes = new float[clockSyncIterations];
		pings = new float[clockSyncIterations]; 
		while (sentTimesCount < clockSyncIterations) {
			// Only one request is outstanding at a time. The next waits for the reply and for
			// waitTimePerIteration seconds since it arrived.
			if (!waitingOnTimeRequest && UnityEngine.Time.realtimeSinceStartup - recievedLastIteration > waitTimePerIteration) { //no spam
				sentTimes[sentTimesCount]=Time();
				ByteStream packet = new ByteStream();
				packet.Serialize((int)PacketType.TIME_REQUEST);
				packet.Serialize(sentTimesCount);
				packet.Serialize(sentTimes[sentTimesCount]);
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",packet.Bytes,true);
				sentTimesCount++;
				waitingOnTimeRequest=true;
			}
			yield return null;
		}
		// The last reply may still be in flight after the final send.
		while (recievedTimesCount < clockSyncIterations) {
			//wait for all to have their data
			yield return null;
		}
		List<Vector3> timeRequestResults = new List<Vector3>();
		for (int i=0; i<clockSyncIterations; i++) {
			timeRequestResults.Add(new Vector3(sentTimes[i],recievedTimes[i],pings[i]));
		}
		PingSorter sorter = new PingSorter();
		timeRequestResults.Sort(sorter);
		//calculate mean
		float mean=0;
		for (int i=0; i<clockSyncIterations; i++) {
			mean+=timeRequestResults[i].z;
		}
		mean/=clockSyncIterations;
		//calculate sigma (standard deviation)
		float stdDev = 0;
		for (int i=0; i<clockSyncIterations; i++) {
			stdDev+=(timeRequestResults[i].z-mean)*(timeRequestResults[i].z-mean);
		}
		stdDev/=clockSyncIterations;
		stdDev=Mathf.Sqrt(stdDev);
		//find the median
		int medianIndex = Mathf.FloorToInt(clockSyncIterations*0.5f);
		float median = timeRequestResults[medianIndex].z;
		//discard results more than one sigma (standard deviation) from the median
		List<Vector3> acceptedResults = new List<Vector3>();
		for (int i=0; i<clockSyncIterations; i++) {
			float diff = timeRequestResults[i].z - median;
			if (diff < 0)
				diff = -diff;
			// The median sample itself has diff 0 <= stdDev, so at least one sample is accepted
			// and the division below is not by zero.
			if (diff <= stdDev)
				acceptedResults.Add(timeRequestResults[i]);
		}
		//find the mean deltas
		float newClockDeltaF = 0;
		for (int i=0; i<acceptedResults.Count; i++) {
			// Example: sent at 10.0, server time 25.05, ping 0.1, so delta = 25.05 - 0.05 - 10.0 =
			// 15.0. Adding 15.0 to local time matches the server's clock.
			newClockDeltaF+=(acceptedResults[i].y - ((acceptedResults[i].z)*0.5f)) - acceptedResults[i].x; //C2 = S1 + (L/2), S2 = C2 - delta, delta = C2 - S1 - (L/2)
		}
		newClockDeltaF /= acceptedResults.Count;
		usedClockDeltaF = newClockDeltaF;
		// Example: a delta of 15.0 s gives 15000 ms for TimeMS.
		usedClockDelta = Mathf.RoundToInt(newClockDeltaF*1000);
		//done, set up
		clockSyncIsComplete=true;
		ByteStream syncPacket = new ByteStream();
		syncPacket.Serialize((int)PacketType.CLOCK_SYNC);
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",syncPacket.Bytes,true);
	}
	
	public void clockSyncComplete() {
		clockSyncIsComplete=true;
	}
	
	/// <summary>
	/// The role comes from MultiplayerManager.isServer. The server echoes the iteration with its
	/// own time. The client checks the iteration against its arrays, which are null until a sync
	/// starts, and then records the sample and its round trip.
	/// </summary>
	public void recieveTimeRequest (ByteStream packet) {
		int iteration=0;
		float time=0;
		packet.Deserialize(ref iteration);
		packet.Deserialize(ref time);
		if (MultiplayerManager.i.isServer) {
			recievedTimesCount++;
			ByteStream stream = new ByteStream();
			stream.Serialize((int)PacketType.TIME_REQUEST);
			stream.Serialize(iteration);
			stream.Serialize(NetworkTime.Time());
			GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerManager","ReceivePacket",stream.Bytes,true);
		} else { //the server's already got the time
			if (recievedTimes == null || sentTimes == null || pings == null || iteration < 0 || iteration >= recievedTimes.Length || iteration >= sentTimes.Length || iteration >= pings.Length) {
				return;
			}
			waitingOnTimeRequest = false;
			recievedLastIteration = UnityEngine.Time.realtimeSinceStartup;
			recievedTimesCount++;
			recievedTimes[iteration]=time;
			pings[iteration]=NetworkTime.Time() - sentTimes[iteration];
		}
	}
	
	public static int TimeMS () {
		// Local milliseconds are truncated before the rounded delta is added, so this can differ
		// from Time()*1000 by up to about 1 ms.
		return (int)(UnityEngine.Time.realtimeSinceStartup*1000.0f) + usedClockDelta; //realtimeSinceStartup is more reliable than time.timeSinceLevelLoad
	}
	
	public static float Time () {
		return UnityEngine.Time.realtimeSinceStartup + usedClockDeltaF;
	}
}
