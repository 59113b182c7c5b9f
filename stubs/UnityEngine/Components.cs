/*
 * Stands in for the Unity engine: cameras, colliders and line casts, renderers and materials,
 * animators, canvas groups and the static services (Random, Time, Input, Debug, Application),
 * holding only what the scripts in src/ call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public float fieldOfView = 60f;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    // A unit box in its object's space.
    public class BoxCollider : Component { }

    public struct RaycastHit
    {
        public float distance;
    }

    public static class Physics
    {
        // Hits the nearest box the segment crosses; a box that holds the start is not hit.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Engine.Live<BoxCollider>())
            {
                System.Numerics.Vector3 a = box.transform.InverseTransformPoint(start).Numeric;
                System.Numerics.Vector3 d = box.transform.InverseTransformPoint(end).Numeric - a;
                float enter = 0, exit = 1;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(a[i]) > 0.5f)
                            exit = -1;
                        continue;
                    }
                    float t1 = (-0.5f - a[i]) / d[i], t2 = (0.5f - a[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0 && enter <= exit)
                    nearest = Math.Min(nearest, enter);
            }
            hitInfo = new RaycastHit { distance = nearest * (end.Numeric - start.Numeric).Length() };
            return nearest <= 1;
        }
    }

    public class Renderer : Component
    {
        private Material shared;
        private bool ownCopy;

        // The first read hands out the renderer's own copy; setting replaces it.
        public Material material
        {
            get
            {
                if (!ownCopy && shared != null)
                    shared = new Material { color = shared.color };
                ownCopy = true;
                return shared;
            }
            set
            {
                shared = value;
                ownCopy = false;
            }
        }

        internal Material drawn => shared;

        internal override void CopyFrom(Component source) => shared = ((Renderer)source).shared;
    }

    public class Material : Object
    {
        public Color color;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Material> loaded = new Dictionary<string, Material>();

        // Reads a placeholder material, a line "r g b", from Resources/ beside the program; null when missing.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat");
            if (systemTypeInstance != typeof(Material) || !File.Exists(file))
                return null;
            if (!loaded.TryGetValue(file, out Material material))
            {
                float[] rgb = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
                loaded[file] = material = new Material { color = new Color(rgb[0], rgb[1], rgb[2]) };
            }
            return material;
        }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public static class Random
    {
        internal static System.Random source = new System.Random();

        // From min to max - 1, and min when max equals min.
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }
}
