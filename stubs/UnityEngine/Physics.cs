// Stand-in for the Unity engine (UnityEngine): plain physics (rigidbodies moved by velocity, box overlaps, triggers, collisions, raycasts).
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Only None is defined here; Unity's enum also has flags that freeze position and rotation
	/// axes.
	/// </summary>
	public enum RigidbodyConstraints { None = 0 }

	public sealed class PhysicMaterial : Object { }

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		/// <summary>
		/// The force changes velocity at once, divided by mass; Unity's default force mode applies
		/// it over the next physics step, scaled by the step's time. Torque here is also divided by
		/// mass, where Unity uses the inertia tensor.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force / mass; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque / mass; }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parentT) {
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null)
						return r;
				}
				return null;
			}
		}
		public Bounds bounds { get { return Box(); } }
		internal virtual Bounds Box() { return new Bounds(transform.position, Vector3.zero); }
		/// <summary>
		/// Only box colliders take part in raycasts and contacts here, so colliders of other shapes
		/// never hit or touch anything, unlike in Unity.
		/// </summary>
		internal bool Live { get { return enabled && !destroyed && gameObject.InScene() && this is BoxCollider; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float d;
			if (!Live || !Physics.RayBox(ray, Box(), out d) || d > maxDistance)
				return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(d), d);
			return true;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds Box() {
			Vector3 s = Vector3.Scale(transform.lossyScale, size);
			return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public struct RaycastHit {
		internal RaycastHit(Collider c, Vector3 p, float d) { collider = c; point = p; distance = d; }
		public Collider collider { get; private set; }
		public Vector3 point { get; private set; }
		public float distance { get; private set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint {
		internal ContactPoint(Vector3 p, Vector3 n) { point = p; normal = n; }
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
	}

	public class Collision {
		internal Collision(GameObject g, Vector3 v, ContactPoint c) { gameObject = g; relativeVelocity = v; contacts = new[] { c }; }
		public GameObject gameObject { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public ContactPoint[] contacts { get; private set; }
	}

	public class Physics {
		static readonly bool[,] ignored = new bool[32, 32];
		static HashSet<KeyValuePair<Collider, Collider>> triggers = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Component c in Host.components) {
				Collider col = c as Collider;
				float d;
				if (col != null && col.Live && (layerMask & 1 << col.gameObject.layer) != 0 && RayBox(ray, col.Box(), out d) && d <= distance && (!hit || d < hitInfo.distance)) {
					hitInfo = new RaycastHit(col, ray.GetPoint(d), d);
					hit = true;
				}
			}
			return hit;
		}

		// Where the ray enters the box; a ray that starts inside does not hit it (as in Unity).
		internal static bool RayBox(Ray ray, Bounds b, out float t) {
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
			t = 0f;
			for (int i = 0; i < 3; i++) {
				if (Mathf.Abs(d[i]) < 1e-9f) {
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], c = (hi[i] - o[i]) / d[i];
				t0 = Mathf.Max(t0, Mathf.Min(a, c));
				t1 = Mathf.Min(t1, Mathf.Max(a, c));
			}
			if (t0 > t1 || t0 < 0f)
				return false;
			t = t0;
			return true;
		}

		internal static void Reset() {
			System.Array.Clear(ignored, 0, ignored.Length);
			triggers.Clear();
			touching.Clear();
		}

		static Vector3 Velocity(Collider c) {
			Rigidbody r = c.attachedRigidbody;
			return r != null ? r.velocity : Vector3.zero;
		}

		static void Notify(Collider self, string message, object arg) {
			Host.SendTo(self.gameObject, message, arg);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject)
				Host.SendTo(r.gameObject, message, arg);
		}

		internal static void Step(float dt) {
			var cols = new List<Collider>();
			foreach (Component c in Host.components.ToArray()) {
				Rigidbody r = c as Rigidbody;
				// Bodies here feel no gravity and are never pushed apart by contacts; Unity
				// applies gravity to such bodies and resolves collisions.
				if (r != null && !r.isKinematic && r.gameObject.InScene()) {
					Transform t = r.transform;
					t.position += r.velocity * dt;
					if (r.angularVelocity != Vector3.zero)
						t.rotation = Quaternion.AngleAxis(r.angularVelocity.magnitude * dt * Mathf.Rad2Deg, r.angularVelocity) * t.rotation;
				}
				Collider col = c as Collider;
				if (col != null && col.Live && (col.attachedRigidbody == null || col.attachedRigidbody.detectCollisions))
					cols.Add(col);
			}
			var boxes = cols.ConvertAll(c => c.Box());
			var bodies = cols.ConvertAll(c => c.attachedRigidbody);
			var nowTriggers = new HashSet<KeyValuePair<Collider, Collider>>();
			var nowTouching = new HashSet<KeyValuePair<Collider, Collider>>();
			var events = new List<System.Action>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || ignored[a.gameObject.layer & 31, b.gameObject.layer & 31] || !boxes[i].Intersects(boxes[j]))
						continue;
					var key = a.id < b.id ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
					if (a.isTrigger || b.isTrigger) {
						nowTriggers.Add(key);
						string message = triggers.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter";
						events.Add(() => { Notify(a, message, b); Notify(b, message, a); });
					} else {
						nowTouching.Add(key);
						// Only OnCollisionEnter is sent in this stub; Unity also sends
						// OnCollisionStay and OnCollisionExit.
						if (touching.Contains(key))
							continue;
						Bounds ba = boxes[i], bb = boxes[j];
						Vector3 lo = new Vector3(Mathf.Max(ba.min.x, bb.min.x), Mathf.Max(ba.min.y, bb.min.y), Mathf.Max(ba.min.z, bb.min.z));
						Vector3 hi = new Vector3(Mathf.Min(ba.max.x, bb.max.x), Mathf.Min(ba.max.y, bb.max.y), Mathf.Min(ba.max.z, bb.max.z));
						Vector3 size = hi - lo, point = (lo + hi) * 0.5f, normal = Vector3.zero;
						int axis = size.x <= size.y && size.x <= size.z ? 0 : size.y <= size.z ? 1 : 2;
						normal[axis] = ba.center[axis] >= bb.center[axis] ? 1f : -1f;
						Vector3 va = Velocity(a), vb = Velocity(b);
						events.Add(() => {
							Notify(a, "OnCollisionEnter", new Collision(b.gameObject, va - vb, new ContactPoint(point, normal)));
							Notify(b, "OnCollisionEnter", new Collision(a.gameObject, vb - va, new ContactPoint(point, -normal)));
						});
					}
				}
			foreach (var key in triggers)
				if (!nowTriggers.Contains(key) && key.Key.Live && key.Value.Live) {
					Collider a = key.Key, b = key.Value;
					events.Add(() => { Notify(a, "OnTriggerExit", b); Notify(b, "OnTriggerExit", a); });
				}
			triggers = nowTriggers;
			touching = nowTouching;
			foreach (System.Action e in events)
				e();
		}
	}
}
