/*
 * Plain data for one parsed level sprite: position, rotation, scale and type name.
 */
using UnityEngine;

public class LevelObjectDef {
	public Vector3 position;
	public float rotation;
	public Vector3 scale;
	public string type;
}
