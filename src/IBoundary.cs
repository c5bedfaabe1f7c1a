/*
 * Collision volume contract: intersection with another boundary, an AABB, an OBB, or a triangle
 * given as three indices into a vertex array. It also answers position, plane distance, texture
 * UV, vertex and min/max extent queries.
 */
using UnityEngine;

public interface IBoundary
{
	bool Intersect(IBoundary boundary);
	bool Intersect(AABB aabb);
	bool Intersect(OBB obb);
	bool IntersectTriangle(Vector3[] vertices, int index0, int index1, int index2);
	TriangleUtil.Intersect IntersectTriangle2(Vector3[] vertices, int index0, int index1, int index2);
	Vector3 Position { get; }
	float GetDistanceWithPlane(int index, Vector3 p);
	Vector2 GetTexUV(Vector3 vertex);
	Vector3[] GetVertices();
	void GetMinMax(out Vector3 boundaryMin, out Vector3 boundaryMax);
}
