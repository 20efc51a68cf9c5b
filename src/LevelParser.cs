/*
 * Reads a level XML, from Resources/XML or from a file path, into lists of sprite objects,
 * pickups, physics points and mesh layers. Coordinates are scaled by 0.01, and the parser records
 * the finish flag, the bike start and the lowest y. LoadLevelWithName then expands the physics
 * points into the denser track polyline in levelBezierPoints: points with curveType 0 are copied,
 * and the rest become smoothed curve segments. The lists are appended to and never cleared here,
 * so a second load on the same parser adds to the first one's data.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LevelParser {
	public List<LevelObjectDef> levelObjects = new List<LevelObjectDef>();
	public List<LevelObjectDef> levelPickups = new List<LevelObjectDef>();
	public List<PhysicsPointDef> levelPoints = new List<PhysicsPointDef>();
	public List<Vector3> levelBezierPoints = new List<Vector3>();
	public List<MeshObject> levelMeshObjects = new List<MeshObject>();
	
	public Vector3 startPosition;
	public Vector3 endPosition;
	
	/// <summary>
	/// Starts high so the first point or mesh y read replaces it; it stays 10000 if the level has
	/// neither.
	/// </summary>
	public float lowestPoint = 10000.0f;
	
	/// <summary>
	/// Converts file units to world units, e.g. x=250 becomes 2.5.
	/// </summary>
	private float pointScale = 0.01f;
	
	public void LoadLevelWithName(string fileName, bool explicitDirectory = false) {
		LoadInLevelFile(fileName, explicitDirectory);
		GenerateBezierPoints();
	}

	private void LoadInLevelFile(string fileName, bool explicitDirectory) {
		Debug.Log("Is explicit: " + explicitDirectory);
		XmlDocument docMain = new XmlDocument();
		// With no resolver, external resources referenced by the document are not fetched.
		docMain.XmlResolver = null;
		if(explicitDirectory)
		{
			Debug.Log("Loading file from explicit path");
			WWW www = new WWW("file:///" + fileName);
			// The file loads in the background; its bytes are ready once isDone.
			while(!www.isDone) {}
			string xmlString = System.Text.Encoding.UTF8.GetString (www.bytes);
			docMain.LoadXml(xmlString);
		}
		else
		{
			Debug.Log(Application.dataPath);
			string path = "XML/" + fileName;
			Debug.Log("Attempting to load XML File: " + path);
			TextAsset textTemp = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			// A missing asset leaves every list empty, and GenerateBezierPoints then logs that
			// points are empty.
			if(!textTemp) {
				Debug.LogError("Error loading in XML file '" + path + "'");
				return;
			}
			docMain.LoadXml(textTemp.text);
		}
		
		XmlNodeList spriteList = docMain.GetElementsByTagName("Sprite");
		foreach(XmlNode node in spriteList) {
			LevelObjectDef newLevelObject = new LevelObjectDef();
			
			bool isPickup = false;
			float posX, posY, scaleX, scaleY;
			posX = posY = scaleX = scaleY = 0.0f;
			// Missing attributes throw; numbers use a dot as decimal separator whatever the locale.
			posX = floatFromString(node.Attributes["x"].Value);
			posX *= pointScale;
			posY = floatFromString(node.Attributes["y"].Value);
			posY *= pointScale;
			scaleX = floatFromString(node.Attributes["sX"].Value);
			scaleY = floatFromString(node.Attributes["sY"].Value);
			// bool.Parse accepts "true" or "false" in any case and throws on anything else.
			isPickup = booleanFromString(node.Attributes["p"].Value);
			newLevelObject.rotation = floatFromString(node.Attributes["r"].Value);
			newLevelObject.type = node.Attributes["t"].Value;
			newLevelObject.position = new Vector3(posX, posY, 0.0f);
			newLevelObject.scale = new Vector3(scaleX, scaleY, 1.0f);
			
			// Remember finish position
			if(newLevelObject.type == "flag1.png") {
				endPosition = newLevelObject.position;
			}
			
			if(isPickup == true) {
				levelPickups.Add(newLevelObject);
			}	
			else {
				levelObjects.Add(newLevelObject);
			}
		}
		
		spriteList = docMain.GetElementsByTagName("Point");
		foreach(XmlNode node in spriteList) {
			float x = floatFromString(node.Attributes["x"].Value) * pointScale;
			float y = floatFromString(node.Attributes["y"].Value) * pointScale;
			int type = integerFromString(node.Attributes["type"].Value);
			// These integers use current-culture parsing, unlike the floats.
			int z = integerFromString(node.Attributes["z"].Value);
			
			if(y < lowestPoint) {
				lowestPoint = y;
			}
			
			PhysicsPointDef newPoint = new PhysicsPointDef();
			newPoint.position = new Vector3(x, y, 0.0f);
			newPoint.pointType = type;
			newPoint.curveType = z;
			
			levelPoints.Add(newPoint);
		}
		
		spriteList = docMain.GetElementsByTagName("Layer");
		foreach(XmlNode node in spriteList) {
			// A Bike layer sets the start and a Mesh layer collects its child nodes; other layer
			// types are ignored.
			if(node.Attributes["type"].Value == "Bike") {
				float x, y;
				x = y = 0.0f;
				x = floatFromString(node.Attributes["x"].Value) * pointScale;
				y = floatFromString(node.Attributes["y"].Value) * pointScale;
				
				// The start sits 0.25 above the marker, e.g. a marker y of 100 becomes 1.0 and the
				// start y 1.25.
				startPosition = new Vector3(x, y+0.25f, 0);
			}
			else if(node.Attributes["type"].Value == "Mesh") {
				MeshObject newObject = new MeshObject();
				// Every child node is read as a mesh point with x, y, x2 and y2.
				foreach(XmlNode meshPointNode in node.ChildNodes) {
					MeshPoint newPoint = new MeshPoint();
					newPoint.x = floatFromString(meshPointNode.Attributes["x"].Value) * pointScale;
					newPoint.y = floatFromString(meshPointNode.Attributes["y"].Value) * pointScale;
					newPoint.x2 = floatFromString(meshPointNode.Attributes["x2"].Value) * pointScale;
					newPoint.y2 = floatFromString(meshPointNode.Attributes["y2"].Value) * pointScale;
					
					if(newPoint.y < lowestPoint) {
						lowestPoint = newPoint.y;
					}
					// Both y values of each pair count toward the lowest point.
					if(newPoint.y2 < lowestPoint) {
						lowestPoint = newPoint.y2;
					}
					
					newObject.MeshPoints.Add(newPoint);
				}
				levelMeshObjects.Add(newObject);
			}
		}
	}
	
	/// <summary>
	/// Needs at least two points, since the tail reads levelPoints[Count-2].
	/// </summary>
	private void GenerateBezierPoints() {
		if(levelPoints.Count <= 0) {
			Debug.LogError("Level points are empty. Cannot generate bezier curve");
			return;
		}
		
		// Generate bezier curve
		Vector3 previous = levelPoints[0].position;
		Vector3 nextNext = Vector3.zero;
		Vector3 curr = Vector3.zero;
		Vector3 next = Vector3.zero;
		
		// Each step looks at a window of three points and emits the segment from the first to the
		// second; previous starts as point 0 itself.
		for(int i=0; i<levelPoints.Count - 2; i++) {
			PhysicsPointDef obj0 = levelPoints[i];
			PhysicsPointDef obj1 = levelPoints[i+1];
			PhysicsPointDef obj2 = levelPoints[i+2];
			
			curr = obj0.position;
			next = obj1.position;
			nextNext = obj2.position;
			
			if(obj0.curveType == 0) {
				levelBezierPoints.Add(curr);
			}
			else {
				makeBezierCurve(previous, nextNext, curr, next, levelBezierPoints);
			}
			
			previous = obj0.position;
		}
		
		// The last pair has no following point, so its end point doubles as the far neighbour.
		PhysicsPointDef preLastPoint = levelPoints[levelPoints.Count - 2];
		curr = preLastPoint.position;
		next = levelPoints[levelPoints.Count - 1].position;
		
		if(preLastPoint.curveType == 0) {
			levelBezierPoints.Add(curr);
		}
		else {
			makeBezierCurve(previous, next, curr, next, levelBezierPoints);
		}
		// This last point helps the gameplay in cases where the finish is near the end of a hill
		levelBezierPoints.Add(next);
		// A second point 100 units to the right at the same height adds a flat run-out past the
		// end.
		next.x += 100.0f;
		levelBezierPoints.Add(next);
	}
	
	private Vector3 bezierCurvePointFromPoints(Vector3 p1, Vector3 p2, Vector3 p3, float progress) {
		// Quadratic Bézier by repeated interpolation, with progress in percent, e.g.
		// (0,0),(1,2),(2,0) at 50 gives (1,1).
		float t = progress/100.0f;
		
		float tempX = p2.x - p1.x;
		float tempY = p2.y - p1.y;
		
		Vector2 vec1 = new Vector2(p1.x + tempX * t, p1.y + tempY * t);
		
		tempX = p3.x - p2.x;
		tempY = p3.y - p2.y;
		
		Vector2 vec2 = new Vector2(p2.x + tempX * t, p2.y + tempY * t);
		
		tempX = vec2.x - vec1.x;
		tempY = vec2.y - vec1.y;
		
		Vector2 A = new Vector2(vec1.x + tempX * t, vec1.y + tempY * t);
		
		return new Vector3(A.x, A.y, 0f);
	}
	
	private void makeBezierCurve(Vector3 pPrev, Vector3 pNext, Vector3 p0, Vector3 p1, List<Vector3> pointList) {		
		
		// Each control point makes its quadratic pass through the middle point at t=0.5, because
		// 0.25·a + 0.5·cp + 0.25·b then equals that point.
		Vector3 controlPoint0 = new Vector3(2.0f * p1.x - (p0.x / 2.0f) - (pNext.x / 2.0f), 2.0f * p1.y - (p0.y / 2.0f) - (pNext.y / 2.0f), 0);
		Vector3 controlPoint1 = new Vector3(2.0f * p0.x - (pPrev.x / 2.0f) - (p1.x / 2.0f), 2.0f * p0.y - (pPrev.y / 2.0f) - (p1.y / 2.0f), 0);
		
		Vector3 p0cp;
		Vector3 cp1p1;
		Vector3 pointPos;
		
		int inc = 5;
		pointList.Add(p0);
		
		// Steps i = 5…45 add nine interior points, so each segment emits 11 points. Both
		// sub-curves run from p0 to p1 over these ranges, and the weights shift linearly from
		// 0.9/0.1 at i=5 to 0.1/0.9 at i=45.
		for (int i = inc; i < 50; i += inc)	{				
			cp1p1 = bezierCurvePointFromPoints(pPrev, controlPoint1, p1, i+50);
			
			p0cp = bezierCurvePointFromPoints(p0, controlPoint0, pNext, i);
			
			// Quadratic smoothing
			cp1p1 *= (100-(i*2))/100.0f;
			p0cp *= (i*2)/100.0f;			// End quadratic smoothing
			
			pointPos = cp1p1 + p0cp;
			pointList.Add(pointPos);
		}
		
		pointList.Add(p1);
	}
	
	private Vector3 vector3FromString(string input) {
		// Drops the first and last characters, then splits on commas with current-culture parsing.
		string trim = input.Substring(1, input.Length - 2);
		string[] stringSplit = trim.Split(',');
		
		float x, y, z;
		
		x = float.Parse(stringSplit[0]);
		y = float.Parse(stringSplit[1]);
		z = float.Parse(stringSplit[2]);
		
		return new Vector3(x, y, z);
	}
	
	private float floatFromString(string input) {
		// The invariant culture keeps the dot as the decimal separator on every device.
		return float.Parse(input, System.Globalization.CultureInfo.InvariantCulture);
	}
	
	private bool booleanFromString(string input) {
		return bool.Parse(input);
	}
	
	private int integerFromString(string input) {
		return int.Parse(input);
	}
}
