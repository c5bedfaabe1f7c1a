// Stands in for the Unity engine: the player loop (life cycle, coroutines, Invoke, Destroy) behind the public types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class EngineLoop
    {
        enum Phase { Fixed, Normal, EndOfFrame }

        class Invocation
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_at;
            public float m_repeat;
        }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static int s_assetDepth;
        static int s_deferDepth;
        static float s_fixedAccum;

        internal static bool CreatingAssets { get { return s_assetDepth > 0; } }
        internal static void BeginAssets() { s_assetDepth++; }
        internal static void EndAssets() { s_assetDepth--; }
        // While deferred, new objects get no Awake/OnEnable until EndDefer (as a scene or prefab being loaded).
        internal static void BeginDefer() { s_deferDepth++; }
        internal static void EndDefer() { s_deferDepth--; }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static List<GameObject> LiveGameObjects() { return s_objects.FindAll(g => !g.m_destroyed); }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed)
                        yield return c;
            }
        }

        // Brings the life cycle of a GameObject and its children in line with their active/enabled state.
        internal static void Sync(GameObject go)
        {
            if (s_deferDepth > 0 || go.m_isAsset || go.m_destroyed)
                return;
            foreach (Transform t in go.m_transform.SelfAndDescendants())
                foreach (Component c in t.m_gameObject.m_components.ToArray())
                    SyncComponent(c);
        }

        internal static void Sync(GameObject go, Component c)
        {
            if (s_deferDepth == 0)
                SyncComponent(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (s_deferDepth == 0)
                SyncComponent(b);
        }

        static void SyncComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null || mb.m_destroyed || mb.m_gameObject.m_isAsset || mb.m_gameObject.m_destroyed)
                return;
            bool active = mb.m_gameObject.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                Messages.Send(mb, "Awake", null);
                if (mb.m_destroyed)
                    return;
                active = mb.m_gameObject.activeInHierarchy;
            }
            bool run = active && mb.m_enabled;
            if (run && !mb.m_enableCalled)
            {
                mb.m_enableCalled = true;
                if (!mb.m_started && !s_pendingStart.Contains(mb))
                    s_pendingStart.Add(mb);
                Messages.Send(mb, "OnEnable", null);
            }
            else if (!run && mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                Messages.Send(mb, "OnDisable", null);
            }
            if (!mb.m_gameObject.activeInHierarchy)
                StopCoroutines(mb, co => true);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                List<Transform> all = new List<Transform>(go.m_transform.SelfAndDescendants());
                foreach (Transform t in all)
                    foreach (Component c in t.m_gameObject.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_enableCalled)
                        {
                            mb.m_enableCalled = false;
                            Messages.Send(mb, "OnDisable", null);
                        }
                foreach (Transform t in all)
                {
                    foreach (Component c in t.m_gameObject.m_components.ToArray())
                        Retire(c);
                    t.m_gameObject.m_destroyed = true;
                    s_objects.Remove(t.m_gameObject);
                }
                if (go.m_transform.m_parent != null)
                    go.m_transform.m_parent.m_children.Remove(go.m_transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.m_enableCalled)
                {
                    mb.m_enableCalled = false;
                    Messages.Send(mb, "OnDisable", null);
                }
                Retire(comp);
                comp.m_gameObject.m_components.Remove(comp);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void Retire(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_awoken)
                    Messages.Send(mb, "OnDestroy", null);
                s_behaviours.Remove(mb);
                s_pendingStart.Remove(mb);
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
            c.m_destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (co.m_owner == (object)owner && match(co))
                    Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        // Runs a coroutine up to its next yield; nested enumerators run in place.
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done)
                    return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                        Finish(co);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                co.m_frame = Time.frameCount;
                if (y is WaitForSeconds w)
                    co.m_resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object y = co.m_wait;
            if (y is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame;
            if (y is WaitForFixedUpdate)
                return phase == Phase.Fixed;
            if (phase != Phase.Normal)
                return false;
            if (y is WaitForSeconds)
                return Time.time >= co.m_resumeAt;
            if (y is Coroutine other)
                return other.m_done;
            if (y is AsyncOperation op)
                return op.isDone;
            if (y is CustomYieldInstruction custom)
                return !custom.keepWaiting;
            return Time.frameCount > co.m_frame;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && Ready(co, phase))
                    Advance(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { m_owner = owner, m_method = method, m_at = Time.time + time, m_repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.m_owner == (object)owner && (method == null || i.m_method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(i => i.m_owner == (object)owner && (method == null || i.m_method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (Time.time < i.m_at || !s_invokes.Contains(i))
                    continue;
                if (i.m_repeat > 0f)
                    i.m_at += i.m_repeat;
                else
                    s_invokes.Remove(i);
                if (Object.IsAlive(i.m_owner))
                    Messages.Send(i.m_owner, i.m_method, null);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16 && s_pendingStart.Count > 0; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_pendingStart.ToArray())
                {
                    if (mb.m_destroyed || !mb.isActiveAndEnabled)
                        continue;
                    s_pendingStart.Remove(mb);
                    mb.m_started = true;
                    any = true;
                    if (Messages.Invoke(mb, "Start", null) is IEnumerator routine)
                        StartCoroutine(mb, routine, "Start");
                }
                if (!any)
                    break;
            }
        }

        internal static void CallAll(string message, object arg = null, bool startedOnly = true)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && (!startedOnly || mb.m_started) && mb.isActiveAndEnabled)
                    Messages.Send(mb, message, arg);
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
                if (d.Value <= Time.time)
                {
                    s_destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
        }

        // One frame of the player loop.
        internal static void Step(float dt)
        {
            Time.BeginFrame(dt);
            RunStarts();
            s_fixedAccum += Time.deltaTime;
            // At most eight FixedUpdate steps run in one frame, and any time still owed after that
            // is dropped; Unity limits this through Time.maximumDeltaTime rather than through a
            // step count.
            for (int n = 0; s_fixedAccum >= Time.fixedDeltaTime && n < 8; n++)
            {
                s_fixedAccum -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Step();
                RunCoroutines(Phase.Fixed);
            }
            if (s_fixedAccum >= Time.fixedDeltaTime)
                s_fixedAccum = 0f;
            CallAll("Update");
            RunInvokes();
            RunCoroutines(Phase.Normal);
            CallAll("LateUpdate");
            RunCoroutines(Phase.EndOfFrame);
            SceneManagement.SceneManager.Tick();
            RunDestroys();
        }
    }
}
