using UnityEngine;

public partial class Player : MonoBehaviour
{
    // The point where the line from the main camera through pos meets the plane z = 0; false where
    // it doesn't meet it in front of the camera.
    public static bool PositionToZ0(Vector3 pos, out Vector3 result) {
        Vector3 cam = Camera.main.transform.position;
        Vector3 dir = pos - cam;
        result = Vector3.zero;
        if (dir.z == 0) return false;
        float t = -cam.z / dir.z;
        if (t <= 0) return false;
        result = cam + dir * t;
        return true;
    }
}
