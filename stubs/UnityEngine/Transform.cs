/*
 * Stands in for the Unity engine: vectors, rotations, Mathf and Transform with local and world
 * position and rotation through parents, holding only what the scripts in src/ call.
 */
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => Numeric.Length();
        public Vector3 normalized => From(N.Vector3.Normalize(Numeric));

        public static Vector3 operator *(Vector3 v, float d) => From(v.Numeric * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => From(N.Vector3.Lerp(a.Numeric, b.Numeric, Mathf.Clamp(t, 0, 1)));

        internal N.Vector3 Numeric => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal N.Quaternion value;

        public static Quaternion identity => new Quaternion { value = N.Quaternion.Identity };
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(System.Math.PI / 180);
        public const float Rad2Deg = (float)(180 / System.Math.PI);

        public static float Tan(float f) => (float)System.Math.Tan(f);
        public static float Atan(float f) => (float)System.Math.Atan(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal N.Quaternion rotationInParent = N.Quaternion.Identity;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation
        {
            get => new Quaternion { value = rotationInParent };
            set => rotationInParent = value.value;
        }

        internal N.Quaternion rotation => parentTransform is null ? rotationInParent : parentTransform.rotation * rotationInParent;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        // Keeps the world position and rotation when asked to.
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            N.Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            parentTransform?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotationInParent = newParent is null ? worldRotation : N.Quaternion.Inverse(newParent.rotation) * worldRotation;
            }
        }

        // Rotations are in local space; Euler angles turn about z, then x, then y.
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            rotationInParent *= Turn(Vector3.up, yAngle) * Turn(Vector3.right, xAngle) * Turn(new Vector3(0, 0, 1), zAngle);

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        public void Rotate(Vector3 axis, float angle) => rotationInParent *= Turn(axis, angle);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = Vector3.From(localPosition.Numeric + N.Vector3.Transform(localScale.Numeric * point.Numeric, rotationInParent));
            return parentTransform is null ? inParent : parentTransform.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
            return Vector3.From(N.Vector3.Transform(inParent.Numeric - localPosition.Numeric, N.Quaternion.Inverse(rotationInParent)) / localScale.Numeric);
        }

        private static N.Quaternion Turn(Vector3 axis, float degrees) =>
            N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Numeric), degrees * Mathf.Deg2Rad);
    }
}
