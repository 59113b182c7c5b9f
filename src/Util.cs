/*
 * Helpers that reset a transform's local values and reparent an object, skipping the reparent when
 * the new parent is null.
 */
using UnityEngine;

public static class Util
{
    public static void ResetTransform(Transform transform)
    {
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }
    public static void SetParent(GameObject gameObject, GameObject newParent)
    {
        if (newParent != null)
        {
            // Assigning parent keeps the object's world position.
            gameObject.transform.parent = newParent.transform;
        }
    }
}
