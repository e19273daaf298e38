// The road and the traffic of the Game scene, as the prefabs HighwayManager instantiates: a car, a police car, a construction
// hazard, a road block and a two-lane stretch of highway. Blank art; box colliders on the layers the code reads.
// Cars drive up the highway (+Z) with their pivot on the road; the road's top is the highway's height.
using UnityEngine;

public static class Traffic
{
	public const int RoadLayer = 8, CarLayer = 10, RailLayer = 13, ConstructionLayer = 15;
	// The highway's height, where HighwayManager puts it, and the length of one stretch.
	public const float RoadY = -4.052727f, Length = 400f;

	static Car car;
	static PoliceCar police;
	static Hazard hazard;
	static RoadBlock roadBlock;
	static Highway highway;

	// The prefabs are made once (they outlive scene loads) and given to the scene's HighwayManager.
	public static void Give(HighwayManager manager)
	{
		if (car == null) {
			car = Host.Prefab(Vehicle<Car>("Car"));
			police = Host.Prefab(PoliceCar());
			hazard = Hazard();
			roadBlock = RoadBlock();
			highway = Highway();
		}
		manager.botPrefabs = new Car[] { car };
		manager.policePrefab = police;
		manager.hazardPrefabs = new Hazard[] { hazard };
		manager.roadBlockPrefabs = new RoadBlock[] { roadBlock };
		manager.highwayPrefabs = new Highway[] { highway };
	}

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		go.layer = parent.layer;
		return go;
	}

	static Renderer Part(GameObject parent, string name, Vector3 position)
	{
		return Child(parent, name, position).AddComponent<Renderer>();
	}

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	// 2 wide, 1.6 high, 4.5 long; the box on "Mesh/body" (layer 10) is what bikes hit and pass close to.
	static T Vehicle<T>(string name) where T : Car
	{
		GameObject root = new GameObject(name);
		root.layer = CarLayer;
		root.AddComponent<Rigidbody>().isKinematic = true;
		AudioSource engine = root.AddComponent<AudioSource>();
		engine.clip = Assets.Clip(name + " Engine", 2);
		engine.loop = true;
		root.AddComponent<Scorable>();
		T vehicle = root.AddComponent<T>();

		GameObject mesh = Child(root, "Mesh", Vector3.zero);
		GameObject body = Child(mesh, "body", new Vector3(0, 0.8f, 0));
		body.AddComponent<Renderer>();
		Box(body, Vector3.zero, new Vector3(2, 1.6f, 4.5f));

		vehicle.frontTransform = Child(root, "Front", new Vector3(0, 0.5f, 2.25f)).transform;
		vehicle.wheelTransforms = new Transform[4];
		for (int i = 0; i < 4; i++)
			vehicle.wheelTransforms[i] = Child(mesh, "Wheel " + (i + 1), new Vector3(i % 2 == 0 ? -0.9f : 0.9f, 0.35f, i < 2 ? 1.4f : -1.4f)).transform;
		vehicle.signalLights = new Renderer[] { Part(mesh, "Left Signal", new Vector3(-0.9f, 0.8f, -2.25f)), Part(mesh, "Right Signal", new Vector3(0.9f, 0.8f, -2.25f)) };
		vehicle.shadow = Part(root, "Shadow", Vector3.zero);
		vehicle.frontLights = Part(root, "Front Lights", new Vector3(0, 0.7f, 2.25f));
		vehicle.smokeEmitter = Child(root, "Smoke", new Vector3(0, 0.3f, -2.25f)).AddComponent<ParticleEmitter>();
		vehicle.hornClips = new AudioClip[] { Assets.Clip(name + " Horn", 1) };
		return vehicle;
	}

	// A car with four top lights and sirens.
	static PoliceCar PoliceCar()
	{
		PoliceCar p = Vehicle<PoliceCar>("Police Car");
		GameObject mesh = p.transform.Find("Mesh").gameObject;
		p.topLights = new Renderer[4];
		for (int i = 0; i < 4; i++)
			p.topLights[i] = Part(mesh, "Top Light " + (i + 1), new Vector3(-0.6f + 0.4f * i, 1.7f, 0));
		p.sirenClips = new AudioClip[] { Assets.Clip("Siren Wail", 2), Assets.Clip("Siren Yelp", 2) };
		return p;
	}

	// Construction on a shoulder: a 2 x 1.2 x 2 box on layer 15.
	static Hazard Hazard()
	{
		GameObject root = new GameObject("Construction");
		root.layer = ConstructionLayer;
		root.AddComponent<Renderer>();
		Box(root, new Vector3(0, 0.6f, 0), new Vector3(2, 1.2f, 2));
		root.AddComponent<Scorable>();
		return Host.Prefab(root.AddComponent<Hazard>());
	}

	// HighwayManager shows a road block at the highway's middle at height 0: two police cars at the anchors on the outer halves of
	// the lanes and construction (layer 15) on both shoulders; a rider slips through the gap between the police cars. Its parts
	// have rigidbodies, so a hidden road block hits nothing.
	static RoadBlock RoadBlock()
	{
		GameObject root = new GameObject("Road Block");
		RoadBlock block = root.AddComponent<RoadBlock>();
		GameObject anchors = Child(root, "Police", Vector3.zero);
		block.policeCarsTransform = anchors.transform;
		Child(anchors, "Police 1", new Vector3(-6, RoadY, 0)).transform.localRotation = Quaternion.Euler(0, 25, 0);
		Child(anchors, "Police 2", new Vector3(6, RoadY, 0)).transform.localRotation = Quaternion.Euler(0, -25, 0);
		foreach (float side in new float[] { -1, 1 }) {
			GameObject barrier = Child(root, side < 0 ? "Left Barrier" : "Right Barrier", new Vector3(side * 11, RoadY, 0));
			barrier.layer = ConstructionLayer;
			barrier.AddComponent<Renderer>();
			barrier.AddComponent<Rigidbody>().isKinematic = true;
			Box(barrier, new Vector3(0, 0.6f, 0), new Vector3(4, 1.2f, 1));
			barrier.AddComponent<Scorable>();
		}
		return Host.Prefab(block);
	}

	// HighwayManager turns a stretch around (Y 180), so its way up the highway is its -Z: the road runs from a little behind the
	// pivot to the end, rails (layer 13) at the edges (Highway.Width() apart), the spawner trigger half way.
	static Highway Highway()
	{
		GameObject root = new GameObject("Highway 2 Lanes");
		root.AddComponent<Renderer>();
		Highway h = root.AddComponent<Highway>();
		float back = 40f, center = -(Length - back) / 2f, width = 30f;

		GameObject road = Child(root, "Road", Vector3.zero);
		road.layer = RoadLayer;
		road.AddComponent<Renderer>();
		Box(road, new Vector3(0, -0.5f, center), new Vector3(width, 1, Length + back));
		foreach (float side in new float[] { -1, 1 }) {
			GameObject rail = Child(root, side < 0 ? "Left Rail" : "Right Rail", new Vector3(side * (width / 2f + 0.5f), 0, 0));
			rail.layer = RailLayer;
			rail.AddComponent<Renderer>();
			Box(rail, new Vector3(0, 1, center), new Vector3(1, 2, Length + back));
		}

		GameObject spawner = Child(root, "Spawner", new Vector3(0, 0, -Length / 2f));
		Box(spawner, Vector3.zero, new Vector3(width + 10, 200, 10)).isTrigger = true;
		h.spawner = spawner.AddComponent<Spawner>();
		h.end = Child(root, "End", new Vector3(0, 0, -Length)).transform;
		return Host.Prefab(h);
	}
}
