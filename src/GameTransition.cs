using UnityEngine;

/// <summary>
/// The game screen. Showing it loads a level file through LevelParser and builds the level under
/// one object in the world; hiding it clears the level again.
/// </summary>
public class GameTransition : ScreenTransition {
	public LevelControl levelControl;
	
	/// <summary>
	/// Holds the bike and the built level, apart from the screen, which moves with the camera.
	/// </summary>
	public Transform world;
	
	public float groundThickness = 0.2f;
	
	GameObject levelObject;
	
	public override void ShowScreen(string level = null) {
		base.ShowScreen(level);
		world.gameObject.SetActive(true);
		LoadLevel(level);
	}
	
	public void StartNextLevel(string level) {
		ShowScreen(level);
	}
	
	public override void HideScreen(string level = null) {
		ClearLevel();
		world.gameObject.SetActive(false);
		base.HideScreen(level);
	}
	
	void ClearLevel() {
		levelControl.CleanupData();
		if(levelObject != null) {
			Destroy(levelObject);
			levelObject = null;
		}
	}
	
	void LoadLevel(string level) {
		ClearLevel();
		
		LevelParser parser = new LevelParser();
		parser.LoadLevelWithName("Level" + level);
		
		levelObject = new GameObject("Level " + level);
		levelObject.transform.parent = world;
		
		foreach(LevelObjectDef def in parser.levelObjects) {
			GameObject obj = new GameObject(def.type);
			obj.transform.parent = levelObject.transform;
			PlaceObject(obj, def);
			tk2dSprite sprite = obj.AddComponent<tk2dSprite>();
			sprite.SetSprite(def.type);
			sprite.scale = def.scale;
		}
		
		foreach(LevelObjectDef def in parser.levelPickups) {
			GameObject pickup = (GameObject) Instantiate(Resources.Load("Prefabs/Pickup"));
			// Parented first, so a mine's explosion is made beside it in the level.
			pickup.transform.parent = levelObject.transform;
			PlaceObject(pickup, def);
			pickup.GetComponent<tk2dSprite>().SetSprite(def.type);
			LevelObject levelObj = pickup.GetComponent<LevelObject>();
			levelObj.SetTypeString(def.type);
			levelControl.PickupObjects.Add(levelObj);
		}
		
		for(int i = 0; i + 1 < parser.levelBezierPoints.Count; i++) {
			AddGround(parser.levelBezierPoints[i], parser.levelBezierPoints[i + 1]);
		}
		
		foreach(MeshObject meshObject in parser.levelMeshObjects) {
			AddMesh(meshObject);
		}
		
		levelControl.startPosition = parser.startPosition;
		levelControl.finishPosition = parser.endPosition;
		levelControl.lowestLevelPoint = parser.lowestPoint;
		
		levelControl.CreateNewPlayer();
		levelControl.BeginNewLevel(level);
	}
	
	void PlaceObject(GameObject obj, LevelObjectDef def) {
		obj.transform.position = def.position;
		obj.transform.rotation = Quaternion.Euler(0, 0, def.rotation);
	}
	
	/// <summary>
	/// A thin static box whose top face runs along the track segment.
	/// </summary>
	void AddGround(Vector3 from, Vector3 to) {
		Vector3 along = to - from;
		// Repeated points make no segment.
		if(along.magnitude < 0.001f) {
			return;
		}
		
		GameObject ground = new GameObject("Ground");
		ground.tag = "Ground";
		ground.transform.parent = levelObject.transform;
		
		Quaternion rotation = Quaternion.Euler(0, 0, Mathf.Atan2(along.y, along.x) * Mathf.Rad2Deg);
		ground.transform.rotation = rotation;
		ground.transform.position = (from + to) / 2 - rotation * new Vector3(0, groundThickness / 2, 0);
		
		BoxCollider box = ground.AddComponent<BoxCollider>();
		box.size = new Vector3(along.magnitude, groundThickness, 1);
	}
	
	/// <summary>
	/// Top points (x, y) and bottom points (x2, y2), with two triangles between each pair and the next.
	/// </summary>
	void AddMesh(MeshObject meshObject) {
		int count = meshObject.MeshPoints.Count;
		Vector3[] vertices = new Vector3[count * 2];
		int[] triangles = new int[(int)Mathf.Max(0, count - 1) * 6];
		
		for(int i = 0; i < count; i++) {
			MeshPoint point = meshObject.MeshPoints[i];
			vertices[i * 2] = new Vector3(point.x, point.y, 0);
			vertices[i * 2 + 1] = new Vector3(point.x2, point.y2, 0);
			
			if(i + 1 < count) {
				int t = i * 6, v = i * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}
		
		GameObject obj = new GameObject("Mesh");
		obj.transform.parent = levelObject.transform;
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		obj.AddComponent<MeshFilter>().mesh = mesh;
		obj.AddComponent<MeshRenderer>();
	}
}
