// Each rider's motorcycle and ragdoll prefabs, as Resources the CharacterManager loads by rider id. Blank art.
// The bike's front is its -Z (Motorcycle drives along -forward), so the game turns it around to ride up the highway (+Z).
using UnityEngine;

public static class Riders
{
	static GameObject crashParticles;

	public static void Register()
	{
		Host.Build(() => {
			crashParticles = Host.Prefab(new GameObject("Crash Particles"));
			crashParticles.AddComponent<ParticleEmitter>().emit = false;
			foreach (Character c in Assets.Characters) {
				Host.RegisterResource("Characters/Prefabs/" + c.id + " Motorcycle", Motorcycle(c.id));
				Host.RegisterResource("Characters/Ragdolls/" + c.id + " Ragdoll", Ragdoll(c.id));
			}
		});
	}

	static GameObject Child(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		go.layer = parent.gameObject.layer;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static TextMesh Text(Transform parent, string name, Vector3 position)
	{
		GameObject go = Child(parent, name, position);
		go.AddComponent<Renderer>();
		return go.AddComponent<TextMesh>();
	}

	// Root on layer 9 with the rigidbody (mass 50: velocity = -forward * speed * fixed step * mass = speed) and the crash box.
	static Motorcycle Motorcycle(int id)
	{
		GameObject root = new GameObject(id + " Motorcycle");
		root.layer = 9;
		Transform t = root.transform;
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.mass = 50f;
		Box(root, new Vector3(0, 0.7f, 0), new Vector3(0.8f, 1.4f, 2.2f));
		AudioSource engine = root.AddComponent<AudioSource>();
		engine.loop = true;

		Motorcycle m = root.AddComponent<Motorcycle>();
		m.characterID = id;
		engine.clip = m.engineLoopClip = Assets.Clip(id + " Engine Loop", 2);
		m.engineRevCrumb = Assets.Crumb(id + " Engine Rev", 1);
		m.crashParticlesPrefab = crashParticles;

		GameObject mesh = Child(t, "Mesh", Vector3.zero);
		m.mesh = mesh.transform;
		Animation animation = mesh.AddComponent<Animation>();
		foreach (string clip in new string[] { "drive-loop", "drive-left", "drive-right", "drive-act-1", "drive-act-2", "drift" })
			animation.AddClip(clip, 1f);
		animation.AddClip("whellie", 1.5f);
		m.animationTarget = animation;
		m.bikeRenderer = Child(mesh.transform, "Bike", new Vector3(0, 0.6f, 0)).AddComponent<Renderer>();
		m.frontTireTransform = Child(mesh.transform, "Front Tire", new Vector3(0, 0.35f, -0.8f)).transform;
		m.rearTireTransform = Child(mesh.transform, "Rear Tire", new Vector3(0, 0.35f, 0.8f)).transform;
		m.rider = Child(mesh.transform, "Rider", new Vector3(0, 1.2f, 0.1f));
		m.riderMesh = Child(m.rider.transform, "Biker", Vector3.zero);
		m.bikerRenderer = m.riderMesh.AddComponent<Renderer>();

		m.shadowRenderer = Child(t, "Shadow", Vector3.zero).AddComponent<Renderer>();
		GameObject rearLights = Child(t, "Rear Lights", new Vector3(0, 0.8f, 1.1f));
		m.rearLight = rearLights.AddComponent<RearLights>();
		m.rearLightRenderer = Child(rearLights.transform, "Rear Light", Vector3.zero).AddComponent<Renderer>();

		// Close calls: a trigger reaching 3.5 beside a car's side (cars are 2 wide), long enough not to be skipped at full boost.
		GameObject score = Child(t, "Score Collider", Vector3.zero);
		Box(score, new Vector3(0, 0.8f, 0), new Vector3(9f, 3f, 6f), true);
		m.scoreCollider = score.AddComponent<ScoreCollider>();

		m.crashCollidersGO = Child(t, "Crash Colliders", Vector3.zero);
		Box(m.crashCollidersGO, new Vector3(0, 0.4f, 0), new Vector3(0.8f, 0.8f, 2.2f));

		// The camera looks along its +Z: up the highway, so turned around like the bike.
		m.firstPersonViewTransform = Child(t, "First Person View", new Vector3(0, 1.9f, -0.3f)).transform;
		m.firstPersonViewTransform.localRotation = Quaternion.Euler(5f, 180f, 0);
		m.thirdPersonViewTransform = Child(t, "Third Person View", new Vector3(0, 3f, 6f)).transform;
		m.thirdPersonViewTransform.localRotation = Quaternion.Euler(12f, 180f, 0);

		GameObject floating = Child(t, "Floating Text", new Vector3(0, 2.6f, -3f));
		FloatingText text = floating.AddComponent<FloatingText>();
		text.textMesh = Text(floating.transform, "Text", Vector3.zero);
		text.gasCapRenderer = Child(floating.transform, "Gas Cap", new Vector3(0, 0.5f, 0)).AddComponent<Renderer>();
		text.autoDestroy = false;
		text.originalColor = Color.white;
		text.moveVel = Vector3.up;
		m.floatingText = text;

		m.nameTextMesh = Text(t, "Name", new Vector3(0, 2.4f, 0));
		m.recordTextMesh = Text(t, "Record", new Vector3(0, 2.1f, 0));

		GameObject flame = Child(t, "Flame", new Vector3(0, 0.5f, 1.2f));
		m.flameEmitters = new ParticleEmitter[] { flame.AddComponent<ParticleEmitter>() };
		m.backSmokeEmitter = Child(t, "Smoke", new Vector3(0, 0.3f, 1.2f)).AddComponent<ParticleEmitter>();
		foreach (ParticleEmitter e in new ParticleEmitter[] { m.flameEmitters[0], m.backSmokeEmitter })
			e.emit = false;

		return Host.Prefab(m);
	}

	// A bone: its name in the biped, its parent, the name the bill gives it, what a break costs, where it lies (biped space) and its box.
	struct Bone
	{
		public string name, parent, boneName;
		public int cost;
		public Vector3 position, size;
		public Bone(string name, string parent, string boneName, int cost, Vector3 position, Vector3 size)
		{
			this.name = name;
			this.parent = parent;
			this.boneName = boneName;
			this.cost = cost;
			this.position = position;
			this.size = size;
		}
	}

	// The rider lying on his back, head to the front (-Z), 0.3 thick.
	static readonly Bone[] bones = {
		new Bone("Pelvis", null, "Pelvis", 35000, new Vector3(0, 0.15f, 0), new Vector3(0.4f, 0.25f, 0.3f)),
		new Bone("Spine", "Pelvis", "Spine", 42000, new Vector3(0, 0.15f, -0.5f), new Vector3(0.45f, 0.25f, 0.5f)),
		new Bone("Head", "Spine", "Skull", 65000, new Vector3(0, 0.15f, -1.05f), new Vector3(0.3f, 0.25f, 0.3f)),
		new Bone("L UpperArm", "Spine", "Left Humerus", 12000, new Vector3(-0.45f, 0.15f, -0.6f), new Vector3(0.3f, 0.25f, 0.12f)),
		new Bone("L Forearm", "L UpperArm", "Left Radius", 8000, new Vector3(-0.8f, 0.15f, -0.6f), new Vector3(0.3f, 0.25f, 0.1f)),
		new Bone("R UpperArm", "Spine", "Right Humerus", 12000, new Vector3(0.45f, 0.15f, -0.6f), new Vector3(0.3f, 0.25f, 0.12f)),
		new Bone("R Forearm", "R UpperArm", "Right Radius", 8000, new Vector3(0.8f, 0.15f, -0.6f), new Vector3(0.3f, 0.25f, 0.1f)),
		new Bone("L Thigh", "Pelvis", "Left Femur", 28000, new Vector3(-0.15f, 0.15f, 0.45f), new Vector3(0.15f, 0.25f, 0.45f)),
		new Bone("L Calf", "L Thigh", "Left Tibia", 16000, new Vector3(-0.15f, 0.15f, 0.95f), new Vector3(0.12f, 0.25f, 0.45f)),
		new Bone("R Thigh", "Pelvis", "Right Femur", 28000, new Vector3(0.15f, 0.15f, 0.45f), new Vector3(0.15f, 0.25f, 0.45f)),
		new Bone("R Calf", "R Thigh", "Right Tibia", 16000, new Vector3(0.15f, 0.15f, 0.95f), new Vector3(0.12f, 0.25f, 0.45f)),
	};

	// All on layer 16. Nothing here would ever stop a thrown body (no gravity, no friction), so the rider lies where he fell: the
	// rigidbodies are kinematic. The root's is the body (Ragdoll gives it no speed, so GameManager soon sees it at rest); each bone's
	// gets the bike's speed from Ragdoll, and so hits the road as hard as the rider did. Motorcycle turns the ragdoll by
	// Euler(0, 90, 44.5) from the rider; the biped is turned back so the rider lies flat, 0.2 into the road.
	static Ragdoll Ragdoll(int id)
	{
		GameObject root = new GameObject(id + " Ragdoll");
		root.layer = 16;
		Ragdoll ragdoll = root.AddComponent<Ragdoll>();
		ragdoll.characterID = id;
		ragdoll.body = root.AddComponent<Rigidbody>();
		ragdoll.body.isKinematic = true;
		root.AddComponent<RagdollBody>().parent = ragdoll;
		ragdoll.randomTorqueRBs = new Rigidbody[0];
		ragdoll.bodyRenderer = Child(root.transform, "Body", Vector3.zero).AddComponent<Renderer>();

		GameObject biped = Child(root.transform, "Biped", Vector3.zero);
		Quaternion heading = Quaternion.Euler(0, 180, 0);
		biped.transform.localRotation = Quaternion.Inverse(Quaternion.Euler(0, 90, 44.5f) * heading) * heading;
		ragdoll.bipedTransform = biped.transform;

		var made = new System.Collections.Generic.Dictionary<string, Bone>();
		var objects = new System.Collections.Generic.Dictionary<string, GameObject>();
		foreach (Bone b in bones) {
			Transform parent = b.parent == null ? biped.transform : objects[b.parent].transform;
			GameObject go = Child(parent, b.name, b.parent == null ? b.position : b.position - made[b.parent].position);
			go.AddComponent<Rigidbody>().isKinematic = true;
			Box(go, Vector3.zero, b.size);
			RagdollJoint joint = go.AddComponent<RagdollJoint>();
			joint.boneName = b.boneName;
			joint.brokenCost = b.cost;
			joint.hasParent = b.parent != null;
			made[b.name] = b;
			objects[b.name] = go;
		}

		ragdoll.shadowTransform = Child(objects["Pelvis"].transform, "Shadow", Vector3.zero).transform;
		ragdoll.shadowTransform.gameObject.AddComponent<Renderer>();
		ParticleEmitter birds = Child(objects["Head"].transform, "Birds", new Vector3(0, 0.4f, 0)).AddComponent<ParticleEmitter>();
		birds.emit = false;
		ragdoll.birdsEmitter = birds;
		return Host.Prefab(ragdoll);
	}
}
