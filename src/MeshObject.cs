/*
 * Holds mesh layer outlines as lists of point pairs, each MeshPoint carrying two (x, y) positions.
 */
using System.Collections.Generic;
using UnityEngine;

public struct MeshPoint {
	public float x;
	public float y;
	public float x2;
	public float y2;
	
	public MeshPoint(float x, float y, float x2, float y2) {
		this.x = x;
		this.y = y;
		this.x2 = x2;
		this.y2 = y2;
	}
}

public class MeshObject {
	public List<MeshPoint> MeshPoints;
	
	public MeshObject()
	{
		MeshPoints = new List<MeshPoint>();
	}
}
