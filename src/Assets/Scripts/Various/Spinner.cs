/*
 * Spins the object in place around the rotateAround axis at speed degrees per second.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {
	public float speed = 1f;
	public Vector3 rotateAround = Vector3.forward;
	
	void Awake () {
	
	}
	
	void Update () {
		transform.RotateAround(transform.position, rotateAround, speed * Time.deltaTime);
	}
}
