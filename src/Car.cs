/*
 * A reusable highway traffic car. Setup hides it once and draws random acceleration and braking
 * rates, and Show places it in a lane at the origin's height and depth. A car in a shoulder lane
 * stands still with flashing lights; any other car drives forward at 40 with a sideways drift and,
 * if allowed, a delayed lane change. FixedUpdate moves it relative to the player: it brakes near
 * road blocks, plays engine audio when close, honks at random and hides once 85 units behind. The
 * coroutines share laneNumber, laneOffset and changingLanes, and Hide stops them all so Show can
 * start again.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour
{
    public Transform frontTransform;
    public Transform[] wheelTransforms;
    public Renderer[] signalLights;
    public Renderer shadow;
    public Renderer frontLights;
    public ParticleEmitter smokeEmitter;
    public AudioClip[] hornClips;
    public AudioSource hornSource;
    
    /// <summary>
    /// Also what IsDriving reports; when false, Show starts no lane change.
    /// </summary>
    protected bool doesChangeLanes = true;
    protected bool alive = false;
    protected bool scored = false;
    bool reserved = false;
    
    int laneNumber = 0;
    protected float speed = 0;
    protected float accelerateSpeed;
    protected float brakeSpeed;
    bool changingLanes = false;
    /// <summary>
    /// Sideways offset in meters from the lane centre; DriftHelper rewrites it every frame while
    /// drifting.
    /// </summary>
    float laneOffset = 0;
    bool honking = false;
    bool visible = true;
    /// <summary>
    /// Delays read by ChangeLaneHelper: first until the blinker starts, then until the sideways
    /// move starts.
    /// </summary>
    float secondsUntilSignal;
    float secondsUntilLaneChange;
    
    Scorable scorable;
    protected Motorcycle player;
    
	/// <summary>
	/// Leaves the car hidden, not alive and disabled, so FixedUpdate does not run until Show.
	/// </summary>
	public virtual void Setup()
    {
        alive = false;
        reserved = false;
		SetVisibility(transform, false);
        accelerateSpeed = Random.Range(20f,35f);
        // For example, a brakeSpeed of 15 lowers speed by 15 units per second for each second
        // Decelerate is called.
        brakeSpeed =Random.Range(10f,25f);
		shadow.transform.localPosition = Vector3.zero + Vector3.up*0.05f;
        enabled = false;
        // Show calls scorable.Reset, so a Scorable must sit on the same object.
        scorable = GetComponent<Scorable>();
        
        if(frontLights)
            Destroy(frontLights.gameObject);
	}

    // Show car for a lane
    public virtual void Show(Vector3 origin, int lane, float laneOff, float signal, float changeLane)
    {
        // Clears coroutines left from the previous use; honking is reset because a stopped
        // HornHelper never clears it.
        StopAllCoroutines();
        honking = false;
        
        // FixedUpdate hides the car if this reference is null.
        player = GameManager.i.Player;
        
        scorable.Reset();
        
        secondsUntilSignal = signal;
        secondsUntilLaneChange = changeLane;
                
        laneNumber = lane;
        laneOffset = laneOff;
        
        alive = true;
        changingLanes = false;
        scored = false;
        enabled = true;

        // figure target
        float posX = HighwayManager.i.LaneNumberToPosition(laneNumber)+laneOffset;

        // show car
        SetVisibility(transform, true);
    
        // either emergency lights or driving
        if(HighwayManager.i.LaneIsShoulder(laneNumber))
        {
            // A shoulder car is parked, and FixedUpdate keeps decelerating it at zero.
            speed = 0;
            StartCoroutine("EmergencyLightsHelper");

            if(smokeEmitter) 
                smokeEmitter.emit = false;
        }
        else
        {
            speed = 40;
            
            if(doesChangeLanes)
            {
                // The move begins only after secondsUntilSignal plus secondsUntilLaneChange.
                int targetLane = HighwayManager.i.ClosestAvailableLane(laneNumber);
                StartCoroutine("ChangeLaneHelper", targetLane);
            }
            
            StartCoroutine(DriftHelper());
        }

        // Starts with every signal light off; the blinking coroutines switch them on again on
        // their next cycle.
        foreach(Renderer l in signalLights)
        {
            l.enabled = false;
        }

        // x is the lane centre plus offset; y and z come from origin, and the car faces straight
        // ahead.
        transform.position = new Vector3(posX, origin.y, origin.z);
        transform.rotation = Quaternion.identity; 
	}

	public virtual void FixedUpdate()
    {
		if(player == null){
			if(alive) Hide();
			return;
		}

        float playerZ = player.transform.position.z;

        // While crashing, distances are measured from the ragdoll body instead of the bike.
        if(GameManager.i.GameState == GameState.Crashing && player.RiderRagdoll != null)
        {
            playerZ = player.RiderRagdoll.body.transform.position.z;
        }
        
        // if emergency car
        if(HighwayManager.i.LaneIsShoulder(laneNumber))
        {
            // A shoulder car returns before the movement step, so at speed 0 it stays where it was
            // shown.
            if(playerZ - transform.position.z > 85f)
                Hide();

            Decelerate();
            return;
        }

        // if driving
        float distanceToBlock = HighwayManager.i.DistanceToNextRoadBlock(frontTransform.position.z);
        
        // A positive distance under 100 means a block lies ahead, so the car brakes and lights
        // every signal each step.
        if(distanceToBlock > 0 && distanceToBlock < 100f)
        {
            Decelerate();
            
            foreach(Renderer l in signalLights)
            {
                l.enabled = true;
            }
        }
        
        // Engine audio plays within 70 units either side; at exactly 70 neither branch runs, so
        // the current state holds.
        if(Mathf.Abs(playerZ - transform.position.z) < 70f && !audio.isPlaying)
        {
            audio.Play();
        }
        else if(Mathf.Abs(playerZ - transform.position.z) > 70f && audio.isPlaying)
        {
            audio.Stop();
        }
        

        // Only cars behind the player are hidden: player z 500 and car z 410 give 90, which
        // exceeds 85.
        if(playerZ - transform.position.z > 85f)
        {
            Hide();
            return;
        }

        // The integer range 0 to 74 gives a 1 in 75 chance per step within 15 units; Honk ignores
        // calls while a honk is playing.
        if(Mathf.Abs(playerZ - transform.position.z) < 15f && Random.Range(0,75) == 0)
        {
            Honk();
        }

        // Move
        rigidbody.MovePosition(transform.position + Vector3.forward*speed*Time.deltaTime);
	}
	
	/// <summary>
	/// Recurses through the whole hierarchy; hidden rigidbodies turn kinematic and stop detecting
	/// collisions.
	/// </summary>
	protected void SetVisibility(Transform trans, bool enable)
	{
		visible = enable;
		
		if(trans.renderer){
			trans.renderer.enabled = enable;
		}
		
		if(trans.rigidbody){
			trans.rigidbody.detectCollisions = enable;
			trans.rigidbody.isKinematic = !enable;
		}
		
		foreach(Transform child in trans){
			SetVisibility(child, enable);
		}
	}

	
    #region CarInterface
    
    public void Score()
    {
        scored = true;
    }
    
    public bool HasScored()
    {
        return scored;
    }
    
    public bool IsAlive()
    {
        return alive;
    }
    
    public bool IsDriving()
    {
        // Reports whether the car changes lanes, not whether it is moving.
        return doesChangeLanes;
    }
    
    public bool IsReserved()
    {
        return reserved;
    }
    
    public void Reserve()
    {
        reserved = true;
    }
    
    // Move to other lane as quickly as possible
    public virtual void EmergencyVehicleIncoming()
    {
        // Hidden cars and shoulder cars ignore the warning.
        if(!alive)
            return;
        
        // if emergency car
        if(HighwayManager.i.LaneIsShoulder(laneNumber))
            return;
        
        // Stops by name, which works because both were started by name; the new change starts from
        // the current x position.
        StopCoroutine("ChangeLaneHelper");
        StopCoroutine("BlinkerHelper");
        
        // The random waits are skipped, though each WaitForSeconds still yields at least one
        // frame.
        secondsUntilSignal = 0f;
        secondsUntilLaneChange = 0f;
        
        // choose target lane
        int targetLane = (transform.position.x > 0)?3:0;
        StartCoroutine("ChangeLaneHelper", targetLane);
    }
    
    #endregion
	
	#region Actions
	
    /// <summary>
    /// Runs until StopAllCoroutines in Show or Hide, with a 0.8 second on-off cycle.
    /// </summary>
    IEnumerator EmergencyLightsHelper()
    {
        while(true)
        {
            foreach(Renderer l in signalLights)
            {
                l.enabled = true;
            }
            
            yield return new WaitForSeconds(0.4f);
            
            foreach(Renderer l in signalLights)
            {
                l.enabled = false;
            }
            
            yield return new WaitForSeconds(0.4f);
        }
    }

    IEnumerator BlinkerHelper(int laneToSwitchTo)
    {
        // if turning left, renderer at 0 index, else 1 index
        int signalNum = (laneToSwitchTo > laneNumber)?1:0;
        
        /*if the car doesn't have two signal lights or is not visible, stop the
        blinker */
        if(signalLights.Length != 2 || !visible)
        {
            yield break;
        }
		
        while(true)
        {
            signalLights[signalNum].enabled = true;
            yield return new WaitForSeconds(0.4f);
            signalLights[signalNum].enabled = false;
            yield return new WaitForSeconds(0.4f);
        }
    }
    
    /// <summary>
    /// Example: signal 1 and change 2 with length 6 blink from 1 s and slide from 3 s to about 9 s.
    /// </summary>
    IEnumerator ChangeLaneHelper(int laneToSwitchTo)
    {
        yield return new WaitForSeconds(secondsUntilSignal);
        
        changingLanes = true;
        
        // blink in direction
        StartCoroutine("BlinkerHelper", laneToSwitchTo);
        
        yield return new WaitForSeconds(secondsUntilLaneChange);
    
        // Lerp to new position
        float timer = 0.0f;
        
        float length = Random.Range(4f,10f);
        
        float startXPos = transform.position.x;
        float endXPos = HighwayManager.i.LaneNumberToPosition(laneToSwitchTo);
		
		// Only a shoulder target keeps the current offset; other lanes land on the lane centre.
		if (HighwayManager.i.LaneIsShoulder(laneToSwitchTo))
            endXPos += laneOffset;
        
        Quaternion forwardRot = Quaternion.identity;
        
        float rotAngle= Random.Range(4f, 9f);
        // Yaw is positive toward higher lane numbers.
        Quaternion sideRot = Quaternion.Euler(0,(laneToSwitchTo > laneNumber)?rotAngle:-rotAngle,0);
            
        while(timer < length)
        {
			// Hermite eases x, while the yaw rises to the side angle at the halfway point and
			// returns to straight.
			float alpha = timer/length;
			
			// position
			Vector3 pos = transform.position;
			pos.x = Mathfx.Hermite(startXPos, endXPos, alpha);
			
			transform.position = pos;

			// rotation
            if(alpha < 0.5f)
                transform.rotation = Quaternion.Lerp(forwardRot, sideRot, alpha*2);
            else
                transform.rotation = Quaternion.Lerp(sideRot, forwardRot, (alpha-0.5f)*2);
			
			// The loop ends once the timer reaches length, so the last frame's alpha stays below
			// 1; the rotation is then snapped back.
			timer += Time.smoothDeltaTime;
			yield return null;
        }
        
        // reset rotation
        transform.rotation = forwardRot;
               
        // stop blinker
        StopCoroutine("BlinkerHelper");
        
        foreach(Renderer l in signalLights)
        {
            l.enabled = false;
        }
        
           
        // Updated only at the end, so during the move the car still counts as being in its old
        // lane.
        laneNumber = laneToSwitchTo;
        changingLanes = false;
    }
    
    /// <summary>
    /// Every 1 to 2 seconds, picks a new random offset within 2 m and lerps x toward lane centre
    /// plus that offset, pausing whenever changingLanes is set.
    /// </summary>
    IEnumerator DriftHelper()
    {
        float driftSpeed = Random.Range(1f,2f);
        
        while(true)
        {
            float timer = 0f;
            float length = driftSpeed;
            
            float currentLaneOffset = laneOffset;
            float targetLaneOffset = LaneOffset();
            
            // Re-read on each cycle, so drifting follows the new lane after a change.
            float laneXPos = HighwayManager.i.LaneNumberToPosition(laneNumber);
            
            while(timer < length && !changingLanes)
            {
                Vector3 position = transform.position;
                laneOffset = Mathf.Lerp(currentLaneOffset, targetLaneOffset, timer/length);
                position.x = laneXPos + laneOffset;
                
                rigidbody.MovePosition(position);
                
                timer += Time.smoothDeltaTime;
                yield return null;
            }
            
            while(changingLanes)
                yield return null;
            
            yield return null;
        }
    }

	#endregion
	
	#region Functions

	/// <summary>
	/// Reverse of Show: clears alive and reserved, hides the car, stops its coroutines and audio,
	/// and disables updates.
	/// </summary>
	protected virtual void Hide()
	{
		alive = false;
        reserved = false;
		SetVisibility(transform, false);
		StopAllCoroutines();
		honking = false;
		audio.Stop();
		enabled = false;
	}
	
	protected virtual void Accelerate()
	{
		// Example: speed 40 and accelerateSpeed 25 with deltaTime 0.02 give 40.5, clamped to 0
		// through 500.
		speed = Mathf.Clamp(speed+accelerateSpeed*Time.deltaTime, 0, 500f);
	}
	
	protected virtual void Decelerate()
	{
		speed = Mathf.Clamp(speed-brakeSpeed*Time.deltaTime, 0, 500f);
	}

	#endregion

    #region Horn
    public void Honk()
    {
        if(honking)
            return;
        
        // The horn source is made once as a child with Doppler off and pitch set to the time scale
        // at creation.
        if(hornSource == null)
        {
            GameObject g = new GameObject("Horn");
            g.transform.parent = transform;
            g.transform.localPosition = Vector3.zero;
            
            hornSource = g.AddComponent(typeof(AudioSource)) as AudioSource;
            hornSource.loop = false;
            hornSource.pitch = Time.timeScale;
            hornSource.minDistance = 5;
            hornSource.dopplerLevel = 0;
        }
        
        // An empty hornClips array makes this index fail.
        hornSource.clip = hornClips[Random.Range(0,hornClips.Length)];
        
        StartCoroutine(HornHelper());
    }
    
    IEnumerator HornHelper()
    {
        // Three patterns: a short double beep, one long beep, or one medium beep.
        int type = Random.Range(0,3);
    
        honking = true;
        
        if(type == 0)
        {
            float length = Random.Range(0.2f,0.35f);
        
            hornSource.Play();
            yield return new WaitForSeconds(length);
            hornSource.Stop();
            
            // The gap is 10 to 20 percent of the beep length.
            yield return new WaitForSeconds(length*Random.Range(0.1f,0.2f));
            
            hornSource.Play();
            yield return new WaitForSeconds(length);
            hornSource.Stop();
        }
        else if(type == 1)
        {
            float length = Random.Range(0.6f,1.3f);
            hornSource.Play();
            yield return new WaitForSeconds(length);
            hornSource.Stop();
        }
        else if(type == 2)
        {
            float length = Random.Range(0.3f, 0.8f);
            hornSource.Play();
            yield return new WaitForSeconds(length);
            hornSource.Stop();
        }
        
        honking = false;
    }
    #endregion
    

    protected Renderer mainRenderer;
    public Renderer MainRenderer()
    {
        // Caches the renderer on the child at Mesh/body; without that child, GetComponent is
        // called on null and throws.
        if(mainRenderer == null)
            mainRenderer = transform.Find("Mesh/body").GetComponent<Renderer>();
        
        return mainRenderer;
    }

    void OnDestroy()
    {
        // Destroying this component destroys its whole GameObject as well.
        Destroy(gameObject);
    }
	

	// pos in meters
	public static float LaneOffset()
	{
		// Uniform between -2 and 2 meters.
		return Random.Range(-2f,2f);
	}
}
