// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours and
// transforms, written from what the game's scripts call. Instantiate copies a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string ObjectName = "";
        internal bool Destroyed;

        public virtual string name { get => ObjectName; set => ObjectName = value; }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool ANull = a is null || a.Destroyed, BNull = b is null || b.Destroyed;
            return ANull || BNull ? ANull && BNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && Destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => EngineHost.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, Place => { Place.position = position; Place.rotation = rotation; });

        static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            GameObject Source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> Map = new Dictionary<Object, Object>();
            GameObject Copy = CopyTree(Source, Map);
            Copy.name = Source.name + "(Clone)";
            if (parent != null)
            {
                Copy.transform.SetParent(parent, false);
            }
            place?.Invoke(Copy.transform);
            foreach (KeyValuePair<Object, Object> Pair in Map)
            {
                if (Pair.Key is Component && !(Pair.Key is Transform))
                {
                    CopyFields(Pair.Key, Pair.Value, Map);
                }
            }
            EngineHost.AwakeTree(Copy);
            return (T)Map[original];
        }

        static GameObject CopyTree(GameObject Source, Dictionary<Object, Object> Map)
        {
            GameObject Copy = new GameObject(Source.name) { tag = Source.tag, layer = Source.layer };
            Copy.ActiveSelf = Source.ActiveSelf;
            Map[Source] = Copy;
            Map[Source.transform] = Copy.transform;
            Copy.transform.localPosition = Source.transform.localPosition;
            Copy.transform.localRotation = Source.transform.localRotation;
            Copy.transform.localScale = Source.transform.localScale;
            foreach (Component Part in Source.Components.Where(c => !(c is Transform)))
            {
                Map[Part] = Copy.Attach((Component)Activator.CreateInstance(Part.GetType(), true));
            }
            foreach (Transform Child in Source.transform.Children)
            {
                CopyTree(Child.gameObject, Map).transform.SetParent(Copy.transform, false);
            }
            return Copy;
        }

        // Public fields are what the engine keeps; references into the copied hierarchy point at
        // the copy.
        static void CopyFields(Object From, Object To, Dictionary<Object, Object> Map)
        {
            // Only public fields are copied, and of reference values only arrays are cloned, so a
            // List or any other object held in a field ends up shared by original and copy; Unity
            // also copies private fields marked SerializeField and gives the copy its own
            // serialized lists and classes.
            for (Type T = From.GetType(); T != typeof(MonoBehaviour) && T != typeof(Component); T = T.BaseType)
            {
                foreach (FieldInfo Field in T.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object Value = Field.GetValue(From);
                    if (Value is Object Ref && Map.TryGetValue(Ref, out Object Mapped))
                    {
                        Value = Mapped;
                    }
                    else if (Value is Array Items)
                    {
                        Array Copy = (Array)Items.Clone();
                        for (int i = 0; i < Copy.Length; i++)
                        {
                            if (Copy.GetValue(i) is Object Item && Map.TryGetValue(Item, out Object MappedItem))
                            {
                                Copy.SetValue(MappedItem, i);
                            }
                        }
                        Value = Copy;
                    }
                    Field.SetValue(To, Value);
                }
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Find searches only live components, so FindObjectsOfType&lt;GameObject&gt;() gives an
        /// empty array here, while Unity returns the active game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Find(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.Objects.Add(this);
        }

        public Transform transform => (Transform)Components[0];
        public bool activeSelf => ActiveSelf;
        public bool activeInHierarchy => ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// SetActive calls no OnEnable or OnDisable here, unlike Unity; it only runs Awake on
        /// scripts not yet woken when the object becomes active.
        /// </summary>
        public void SetActive(bool value)
        {
            bool WasActive = activeInHierarchy;
            ActiveSelf = value;
            if (!WasActive && activeInHierarchy)
            {
                EngineHost.AwakeTree(this);
            }
        }

        internal Component Attach(Component Part)
        {
            Part.gameObject = this;
            Components.Add(Part);
            return Part;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T Part = (T)Attach(new T());
            if (activeInHierarchy && !EngineHost.Building && Part is MonoBehaviour Script)
            {
                EngineHost.AwakeOne(Script);
            }
            return Part;
        }

        public T GetComponent<T>() => Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool Received = false;
            foreach (MonoBehaviour Script in Components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo Method = Script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (Method == null || Script.Destroyed)
                {
                    continue;
                }
                ParameterInfo[] Parameters = Method.GetParameters();
                object[] Arguments = Parameters.Length == 0 ? new object[0] : new[] { value is IConvertible && Parameters[0].ParameterType.IsPrimitive ? Convert.ChangeType(value, Parameters[0].ParameterType) : value };
                EngineHost.Invoke(Script, Method, Arguments);
                Received = true;
            }
            if (!Received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Only an object whose whole name matches is found here; Unity also takes a path of names
        /// joined by '/'.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineHost.Objects.FirstOrDefault(o => !o.Destroyed && o.name == name && o.activeInHierarchy);

        /// <summary>
        /// A tag that isn't defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.Objects.Where(o => !o.Destroyed && o.tag == tag && o.activeInHierarchy).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field here, so setting it calls no OnEnable or OnDisable, unlike
        /// Unity, where it is a property that does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform Parent;
        internal List<Transform> Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => Parent; set => SetParent(value); }
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];

        public Vector3 lossyScale => Parent == null ? localScale : Vector3.Scale(Parent.lossyScale, localScale);

        public Vector3 position
        {
            get => Parent == null ? localPosition : Parent.position + Parent.rotation * Vector3.Scale(Parent.lossyScale, localPosition);
            set
            {
                if (Parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 Local = Quaternion.Inverse(Parent.rotation) * (value - Parent.position), Scale = Parent.lossyScale;
                localPosition = new Vector3(Local.x / Scale.x, Local.y / Scale.y, Local.z / Scale.z);
            }
        }

        public Quaternion rotation
        {
            get => Parent == null ? localRotation : Parent.rotation * localRotation;
            set => localRotation = Parent == null ? value : Quaternion.Inverse(Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 Position = position;
            Quaternion Rotation = rotation;
            Parent?.Children.Remove(this);
            Parent = p;
            Parent?.Children.Add(this);
            if (worldPositionStays)
            {
                position = Position;
                rotation = Rotation;
            }
        }
    }
}
