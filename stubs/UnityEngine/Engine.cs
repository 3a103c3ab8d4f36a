// Stand-in for Unity: the player loop (Start, Update, coroutines, LateUpdate, OnGUI, destruction at the frame's
// end, scene loads), run by the host one frame at a time, at most 60 frames a second in real time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static int frame;
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double lastFrame;

        // ---- components and their messages ----

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (go.inScene && c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var found)) return found;
                MethodInfo m = null;
                for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls a message method if the behaviour has one; a throwing callback is logged and the frame goes on.</summary>
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Guard(() => m.Invoke(mb, null));
        }

        internal static void CallByName(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null));
        }

        internal static object Guard(Func<object> f)
        {
            try { return f(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Guard(Action f) { Guard(() => { f(); return null; }); }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.destroyed) Call(mb, "OnDisable");
            coroutines.RemoveAll(c => c.owner.go == go);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case null: return frame > c.yieldFrame;
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                case Coroutine other: return other.done;
                default: return frame > c.yieldFrame;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.yieldFrame = frame;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(c);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            lock (toDestroy) toDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            // A Transform passed here is silently left alone, whereas Unity refuses to destroy a
            // Transform component and logs an error.
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.inScene && go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && c.go.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                coroutines.RemoveAll(x => x.owner == (object)c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            coroutines.RemoveAll(x => x.owner.go == go);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            double wait = lastFrame + 1.0 / 60 - now;
            if (frame > 0 && wait > 0) { Thread.Sleep(TimeSpan.FromSeconds(wait)); now = clock.Elapsed.TotalSeconds; }
            Time.deltaTime = frame == 0 ? 1f / 60 : (float)(now - lastFrame);
            Time.time += Time.deltaTime;
            lastFrame = now;
            frame++;
            Time.frameCount = frame;

            foreach (var mb in Live())
                if (!mb.started) { mb.started = true; var r = Call(mb, "Start") as IEnumerator; if (r != null) StartCoroutine(mb, r, null); }
            foreach (var mb in Live()) if (mb.started) Call(mb, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && Ready(c) && !c.owner.destroyed && c.owner.go.activeInHierarchy) Step(c);
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) CallByName(i.owner, i.method, null);
            }
            foreach (var mb in Live()) if (mb.started) Call(mb, "LateUpdate");
            GUI.BeginFrame();
            foreach (var mb in Live()) if (mb.started) Call(mb, "OnGUI");
            GUI.EndFrame();

            foreach (var a in endOfFrame.ToList()) { endOfFrame.Remove(a); Guard(a); }
            List<Object> doomed;
            lock (toDestroy) { doomed = toDestroy.ToList(); toDestroy.Clear(); }
            foreach (var o in doomed) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static List<MonoBehaviour> Live()
        {
            return behaviours.Where(b => !b.destroyed && b.go.inScene && b.awoken && b.enabled && b.go.activeInHierarchy).ToList();
        }

        // ---- scenes ----

        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation { progress = 0.1f };
            endOfFrame.Add(() =>
            {
                foreach (var root in roots.Where(r => !r.keepOnLoad).ToList()) DestroyNow(root);
                BuildScene(name);
                op.progress = 1f;
                op.isDone = true;
            });
            return op;
        }

        internal static void BuildScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            build();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneGameObject(go, parent);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                CloneGameObject(c.gameObject, parent, map);
                return map[c];
            }
            throw new ArgumentException("Instantiate: not a GameObject or component: " + original);
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (parent != null)
            {
                roots.Remove(copy);
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            Activate(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, true);
            copy.active = original.active;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Attach(copy, c.GetType());
            foreach (var child in original.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                roots.Remove(childCopy);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    var ft = f.FieldType;
                    // UnityEvent fields are skipped, so a clone keeps its own default event, while
                    // Unity's Instantiate copies the persistent listeners. Serializable below also
                    // rejects List<T> fields and plain [Serializable] classes, which Unity copies
                    // but this stub leaves at the clone's defaults.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(ft)) continue;
                    if (!Serializable(ft)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Assembly == typeof(Engine).Assembly);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }
}
