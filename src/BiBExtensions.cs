/*
 * Editor gizmo and collider helpers: one draws a flat wire disk, the other picks a random point on
 * the bottom face of a box collider in world space.
 */
using UnityEngine;

public static class BiBExtensions
{
    private const float GIZMO_DISK_THICKNESS = 0.01f;

    public static void DrawWireDisk(this Vector3 position, float radius, Color color)
    {
        Color oldColor = Gizmos.color;
        Gizmos.color = color;
        Matrix4x4 oldMatrix = Gizmos.matrix;
        // Scaling y by 0.01 flattens the wire sphere into a disk; the old matrix and color are
        // restored afterward so later gizmos are unaffected.
        Gizmos.matrix = Matrix4x4.TRS(position, Quaternion.identity, new Vector3(1f, GIZMO_DISK_THICKNESS, 1f));

        Gizmos.DrawWireSphere(Vector3.zero, radius);

        Gizmos.matrix = oldMatrix;
        Gizmos.color = oldColor;
    }

    public static Vector3 GetRandomPointInsideCollider(this BoxCollider boxCollider)
    {
        Vector3 extents = boxCollider.size / 2f;

        Vector3 point = new Vector3(Random.Range(-extents.x, extents.x), Random.Range(-extents.y, extents.y),
            Random.Range(-extents.z, extents.z)) + boxCollider.center;

        // Overwrites the random y, placing the point on local plane y equal to minus half the size
        // before TransformPoint converts it to world space.
        point.y = -extents.y;

        return boxCollider.transform.TransformPoint(point);
    }
}
