// Stand-in for the Unity engine (UnityEngine): the player loop (Awake, Start, Update, coroutines,
// end-of-frame destruction and scene loading) on a fixed time step. EngineHost is the part a host
// program drives: it loads a scene through its builder and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeTime;
        internal int YieldFrame;
        internal bool Done;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is the fixed FrameTime times timeScale here, unlike Unity, where it is the
        /// measured length of the last frame, so every frame in this stub lasts exactly as long.
        /// </summary>
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float timeScale { get; set; } = 1;
    }

    public static class EngineHost
    {
        public static float FrameTime = 1 / 30f;
        public static Action<string> SceneBuilder;
        public static string SceneName { get; private set; }
        public static bool QuitRequested;
        // True from a scene load until the next frame starts it.
        public static bool SceneJustLoaded { get; private set; }
        internal static bool Building;
        internal static string PendingScene;
        internal static List<GameObject> Objects = new List<GameObject>();
        // Every object of the scene, inactive ones included.
        public static IEnumerable<GameObject> SceneObjects => Objects.ToArray();
        static List<Coroutine> Coroutines = new List<Coroutine>();
        static List<(Object Target, float Time)> DestroyQueue = new List<(Object, float)>();
        static HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();
        static int Frame;

        // Unloads the current scene and has the builder make the named one; Awake runs once it
        // is whole.
        public static void LoadScene(string name)
        {
            foreach (GameObject Obj in Objects.ToArray())
            {
                DestroyNow(Obj);
            }
            Objects.Clear();
            Coroutines.Clear();
            DestroyQueue.Clear();
            Touching.Clear();
            PendingScene = null;
            SceneName = name;
            SceneJustLoaded = true;
            Building = true;
            try
            {
                SceneBuilder(name);
            }
            finally
            {
                Building = false;
            }
            foreach (GameObject Obj in Objects.Where(o => o.transform.parent == null).ToArray())
            {
                AwakeTree(Obj);
            }
        }

        // Runs the frames from now to seconds later, both ends included.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i >= 0 && !QuitRequested; i--)
            {
                Step();
            }
        }

        // One frame at the current time; the clock moves on at its end.
        public static void Step()
        {
            Frame++;
            SceneJustLoaded = false;
            MonoBehaviour[] Scripts = Live<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour Script in Scripts)
            {
                if (!Script.Started && Runs(Script))
                {
                    Script.Started = true;
                    Call(Script, "Start");
                }
            }
            // Of the per-frame messages only Start and Update are called here; FixedUpdate and
            // LateUpdate, which Unity also calls each frame, never run in this stub.
            foreach (MonoBehaviour Script in Scripts)
            {
                if (Script.Started && Runs(Script))
                {
                    Call(Script, "Update");
                }
            }
            // Collision messages go out after every Update of the frame here, while Unity sends
            // them from its physics step, which runs ahead of Update.
            Physics2D.SendCollisions(Touching);
            ResumeCoroutines(false);
            ResumeCoroutines(true);
            foreach (var Entry in DestroyQueue.Where(d => d.Time <= Time.time).ToArray())
            {
                DestroyQueue.Remove(Entry);
                DestroyNow(Entry.Target);
            }
            if (PendingScene != null)
            {
                LoadScene(PendingScene);
            }
            Time.time += Time.deltaTime;
        }

        static bool Runs(MonoBehaviour Script) => !Script.Destroyed && Script.enabled && Script.gameObject.activeInHierarchy;

        internal static IEnumerable<T> Live<T>() =>
            Objects.Where(o => !o.Destroyed && o.activeInHierarchy).SelectMany(o => o.Components.Where(c => !c.Destroyed)).OfType<T>();

        internal static List<Object> Find(Type type) => Live<Component>().Where(type.IsInstanceOfType).Cast<Object>().ToList();

        static void Call(MonoBehaviour Script, string Name)
        {
            MethodInfo Method = Script.GetType().GetMethod(Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (Method != null)
            {
                Invoke(Script, Method, null);
            }
        }

        // Runs a script's method, and as a coroutine when it is one. As in the engine, an
        // exception in a script is logged and the frame goes on.
        internal static void Invoke(MonoBehaviour Script, MethodInfo Method, object[] Arguments)
        {
            try
            {
                if (Method.Invoke(Script, Arguments) is IEnumerator Routine)
                {
                    Script.StartCoroutine(Routine);
                }
            }
            catch (TargetInvocationException Error)
            {
                Debug.LogError(Script.GetType().Name + "." + Method.Name + ": " + Error.InnerException.Message);
            }
        }

        internal static void AwakeOne(MonoBehaviour Script)
        {
            if (!Script.Awoken)
            {
                Script.Awoken = true;
                Call(Script, "Awake");
            }
        }

        internal static void AwakeTree(GameObject Root)
        {
            if (Building || !Root.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour Script in Root.Components.OfType<MonoBehaviour>().ToArray())
            {
                AwakeOne(Script);
            }
            foreach (Transform Child in Root.transform.Children.ToArray())
            {
                AwakeTree(Child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour Owner, IEnumerator Routine)
        {
            Coroutine Run = new Coroutine { Owner = Owner };
            Run.Routines.Push(Routine);
            Coroutines.Add(Run);
            Advance(Run);
            return Run;
        }

        internal static void StopCoroutines(MonoBehaviour Owner) => Coroutines.RemoveAll(Run => Run.Owner == Owner);

        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine Run)
        {
            while (true)
            {
                IEnumerator Top = Run.Routines.Peek();
                bool More;
                try
                {
                    More = Top.MoveNext();
                }
                catch (Exception Error)
                {
                    Debug.LogError(Run.Owner.GetType().Name + " coroutine: " + Error.Message);
                    Run.Done = true;
                    Coroutines.Remove(Run);
                    return;
                }
                if (!More)
                {
                    Run.Routines.Pop();
                    if (Run.Routines.Count == 0)
                    {
                        Run.Done = true;
                        Coroutines.Remove(Run);
                        return;
                    }
                    continue;
                }
                if (Top.Current is IEnumerator Nested)
                {
                    Run.Routines.Push(Nested);
                    continue;
                }
                Run.Waiting = Top.Current;
                Run.YieldFrame = Frame;
                if (Top.Current is WaitForSeconds Wait)
                {
                    Run.ResumeTime = Time.time + Wait.Seconds;
                }
                return;
            }
        }

        static void ResumeCoroutines(bool EndOfFrame)
        {
            foreach (Coroutine Run in Coroutines.ToArray())
            {
                if (Run.Owner.Destroyed || !Run.Owner.gameObject.activeInHierarchy)
                {
                    Coroutines.Remove(Run);
                    continue;
                }
                bool Ready = Run.Waiting switch
                {
                    WaitForEndOfFrame _ => EndOfFrame,
                    WaitForSeconds _ => !EndOfFrame && Run.YieldFrame < Frame && Time.time >= Run.ResumeTime - 1e-3f,
                    Coroutine Inner => !EndOfFrame && Inner.Done,
                    _ => !EndOfFrame && Run.YieldFrame < Frame,
                };
                if (Ready && Coroutines.Contains(Run))
                {
                    Advance(Run);
                }
            }
        }

        internal static void QueueDestroy(Object Target, float Delay)
        {
            if (Target is GameObject || Target is Component)
            {
                DestroyQueue.Add((Target, Time.time + Delay));
            }
            else if (!(Target is null))
            {
                Target.Destroyed = true;
            }
        }

        /// <summary>
        /// Destroying sends no OnDisable or OnDestroy here, unlike Unity, which calls them on the
        /// scripts of the object before it goes.
        /// </summary>
        internal static void DestroyNow(Object Target)
        {
            if (Target is null || Target.Destroyed)
            {
                return;
            }
            Target.Destroyed = true;
            if (Target is GameObject Obj)
            {
                foreach (Transform Child in Obj.transform.Children.ToArray())
                {
                    DestroyNow(Child.gameObject);
                }
                Obj.transform.SetParent(null, false);
                foreach (Component Part in Obj.Components)
                {
                    Part.Destroyed = true;
                }
                Objects.Remove(Obj);
            }
            else if (Target is Component Part)
            {
                Part.gameObject.Components.Remove(Part);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene changes at the end of the frame.
        public static void LoadScene(string sceneName) => EngineHost.PendingScene = sceneName;
    }
}
