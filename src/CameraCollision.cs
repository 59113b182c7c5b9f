/*
 * Keeps the camera on the line from its parent toward its starting local offset. When geometry
 * blocks that line it pulls the camera in, and when the line is clear it eases the camera back out
 * to maxDistance.
 */
using UnityEngine;

public class CameraCollision : MonoBehaviour
{
    public float minDistance = 0.2f;
    public float maxDistance = 4.0f;
    public float smooth = 20.0f;
    private Vector3 dollyDir;
    public Vector3 dollyDirAdjusted;
    public float distance;

    // Use this for initialization
    void Start()
    {
        // The direction comes from the starting offset and never changes afterwards; only the
        // distance along it is recalculated each frame.
        dollyDir = transform.localPosition.normalized;
        distance = transform.localPosition.magnitude;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 desiredCameraPos = transform.parent.TransformPoint(dollyDir * maxDistance);
        RaycastHit hit;
        if (Physics.Linecast(transform.parent.position, desiredCameraPos, out hit))
        {
            // Stops short at 80% of the hit distance, clamped to the min and max; a hit at 2.5
            // units gives 2.0.
            distance = Mathf.Clamp((hit.distance * 0.8f), minDistance, maxDistance);
        }
        else
        {
            distance = maxDistance;
        }

        transform.localPosition = Vector3.Lerp(transform.localPosition, dollyDir * distance, Time.deltaTime * smooth);
    }
}
