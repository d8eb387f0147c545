// Stand-in for the Unity engine: transforms, plain physics, camera, audio, particles and the UI
// components, each with only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parent { get; private set; }
        internal List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Keeps the local position, rotation and scale.
        public void SetParent(Transform newParent)
        {
            (parent?.children ?? Engine.roots).Remove(this);
            // Unity's SetParent(parent) keeps the world position by default and changes the local
            // values instead; here the local values stay, so the world position moves with the new
            // parent.
            parent = newParent;
            (parent?.children ?? Engine.roots).Add(this);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation *= Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.Self ? rotation * translation : translation;
    }

    public class RectTransform : Transform { }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        Vector3 angularVelocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        // Torque adds straight to the angular velocity, in radians per second.
        public void AddTorque(Vector3 torque) => angularVelocity += torque;

        internal void Move(float deltaTime)
        {
            if (useGravity) velocity += Physics.gravity * deltaTime;
            transform.position += Free(velocity * deltaTime, RigidbodyConstraints.FreezePositionX);
            transform.Rotate(Free(angularVelocity * (Mathf.Rad2Deg * deltaTime), RigidbodyConstraints.FreezeRotationX), Space.World);
        }

        // Zeroes the axes that the constraints freeze, from the X flag of position or rotation.
        Vector3 Free(Vector3 v, RigidbodyConstraints x) =>
            new(constraints.HasFlag(x) ? 0 : v.x, constraints.HasFlag((RigidbodyConstraints)((int)x * 2)) ? 0 : v.y, constraints.HasFlag((RigidbodyConstraints)((int)x * 4)) ? 0 : v.z);
    }

    public class Collider : Component { }

    // An axis-aligned box of its size, centred on its transform.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rotation and scale are ignored here, while in Unity a box collider turns and scales with
        /// its transform.
        /// </summary>
        internal bool Overlaps(BoxCollider other) =>
            Enumerable.Range(0, 3).All(i => Math.Abs(transform.position[i] - other.transform.position[i]) * 2 < size[i] + other.size[i]);
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0, -9.81f, 0);
        static readonly HashSet<(int, int)> ignored = new();
        static readonly HashSet<(Collider, Collider)> touching = new();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        // The nearest box of an active object that the ray crosses.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float from = origin[i] - box.transform.position[i], half = box.size[i] / 2, d = direction[i];
                    if (d == 0)
                    {
                        if (Math.Abs(from) > half) far = -1;
                        continue;
                    }
                    float t1 = (-half - from) / d, t2 = (half - from) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A box that contains the origin is hit at distance 0 here, whereas Unity's
                // Raycast doesn't report colliders that the ray starts inside.
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        // Moves the bodies, then tells both objects when a body's box starts to overlap another.
        internal static void Step()
        {
            var boxes = Object.FindObjectsOfType<BoxCollider>();
            touching.RemoveWhere(pair => pair.Item1.destroyed || pair.Item2.destroyed);
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Move(Time.deltaTime);
                var box = body.GetComponent<BoxCollider>();
                foreach (var other in boxes.Where(o => box != null && o.gameObject != body.gameObject && !ignored.Contains((body.gameObject.layer, o.gameObject.layer))))
                {
                    if (!box.Overlaps(other))
                    {
                        touching.Remove((box, other));
                        touching.Remove((other, box));
                    }
                    else if (touching.Add((box, other)) && touching.Add((other, box)))
                    {
                        // Only OnCollisionEnter is sent and the bodies pass through each other,
                        // unlike Unity, which also pushes them apart and sends OnCollisionStay and
                        // OnCollisionExit.
                        Engine.SendAll(body.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
                        Engine.SendAll(other.gameObject, "OnCollisionEnter", new Collision { gameObject = body.gameObject });
                    }
                }
            }
        }
    }

    // Orthographic: orthographicSize world units from the centre to the top of the screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
        float unit => 2 * orthographicSize / Screen.currentResolution.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var r = transform.rotation;
            return new Ray
            {
                origin = transform.position + r * Vector3.right * ((pos.x - Screen.currentResolution.width / 2f) * unit) + r * Vector3.up * ((pos.y - Screen.currentResolution.height / 2f) * unit),
                direction = r * Vector3.forward
            };
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            var r = transform.rotation;
            return new Vector3(Screen.currentResolution.width / 2f + Vector3.Dot(d, r * Vector3.right) / unit, Screen.currentResolution.height / 2f + Vector3.Dot(d, r * Vector3.up) / unit, Vector3.Dot(d, r * Vector3.forward));
        }
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// Reading materials gives the stored array, while Unity's Renderer.materials returns
        /// instantiated copies.
        /// </summary>
        public Material[] materials = { };
    }

    public class AudioSource : Behaviour
    {
        float level = 1;

        public float volume
        {
            get => level;
            set
            {
                if (value != level) Console.WriteLine($"{gameObject.name} volume {value}");
                level = value;
            }
        }

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip.name}");
    }

    // Alive from when it is enabled until Stop, or until its duration has passed if it doesn't loop.
    public class ParticleSystem : Behaviour
    {
        public bool loop = true;
        /// <summary>
        /// The duration is fixed at one second here, while in Unity it can be set and defaults to
        /// five.
        /// </summary>
        float duration = 1;
        float age;
        bool stopped;

        void OnEnable() { age = 0; stopped = false; }
        void Update() => age += Time.deltaTime;
        public bool IsAlive(bool withChildren) => !stopped && (loop || age < duration);
        /// <summary>
        /// IsAlive turns false at once here, while Unity's Stop lets the particles already emitted
        /// live out their lifetime.
        /// </summary>
        public void Stop(bool withChildren) => stopped = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public ClickEvent onClick = new();

        public class ClickEvent
        {
            Action listeners;
            public void AddListener(Action call) => listeners += call;
            public void Invoke() => listeners?.Invoke();
        }
    }
}
