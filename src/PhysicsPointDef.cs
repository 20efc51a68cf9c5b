/*
 * Parsed track point holding a world position, a point type and a curve type; curve type 0 adds
 * the point unsmoothed.
 */
using UnityEngine;

public class PhysicsPointDef  {
	public Vector3 position;
	public int pointType;
	public int curveType;
}
