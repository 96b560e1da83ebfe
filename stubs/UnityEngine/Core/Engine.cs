// Stand-in for the Unity engine's player loop: scenes, object lifetime, messages, coroutines and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
        // Every script of the live objects, in order; rebuilt after objects or components change.
        static MonoBehaviour[] behaviourCache;
        static string pendingScene;
        static string startingScene;
        static int building;
        static float fixedAccumulator;

        public static event Action FixedStep;
        public static event Action<string> SceneLoaded;
        public static event Action<string> SceneStarted;
        public static event Action FrameEnd;
        public static event Action<GameObject> Destroying;

        public static string ActiveScene { get; private set; }

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Rate;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>
        /// Builds a prefab template: its objects never live and get no messages.
        /// </summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            building++;
            GameObject root = new GameObject(name);
            try
            {
                build(root);
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in Hierarchy(root))
            {
                go.isPrefab = true;
                Live.Remove(go);
            }
            behaviourCache = null;
            return root;
        }

        /// <summary>
        /// Runs one frame of dt seconds: scene load, Start, fixed steps, Update, coroutines, invokes,
        /// LateUpdate, then the destroys that are due.
        /// </summary>
        public static void Frame(float dt)
        {
            if (pendingScene != null)
            {
                DoLoadScene();
            }
            // Time.time is the time at the start of this frame.
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt;
            Time.time += dt;
            RunStarts();

            // Fixed steps here catch up on the whole dt with no cap. Unity clamps a frame to
            // Time.maximumDeltaTime, so a long frame here runs more FixedUpdate calls than it
            // would in Unity.
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Safe(() => FixedStep?.Invoke());
            }
            Time.deltaTime = dt;

            RunStarts();
            Broadcast("Update");
            RunInvocations();
            RunCoroutines();
            Broadcast("LateUpdate");
            Safe(() => FrameEnd?.Invoke());
            Input.EndFrame();
            RunDestroys();
            // After the new scene's first frame, once what its Awake destroyed (a kept singleton) is gone.
            if (startingScene != null)
            {
                string scene = startingScene;
                startingScene = null;
                Safe(() => SceneStarted?.Invoke(scene));
            }
            Time.frameCount++;
        }

        /// <summary>
        /// Calls an action, logging an exception instead of throwing it, as the engine does for scripts.
        /// </summary>
        public static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Calls a message (e.g. OnTriggerEnter) on every enabled script of the object that has it.
        /// </summary>
        public static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour && behaviour.enabled && behaviour.awoken && go.activeInHierarchy)
                {
                    Call(behaviour, message, args);
                }
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        static object Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null)
            {
                return null;
            }
            object result = null;
            object[] parameters = method.GetParameters().Length == 0 ? null : args;
            Safe(() => result = method.Invoke(behaviour, parameters));
            return result;
        }

        static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject go in Hierarchy(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            if (behaviourCache == null)
            {
                behaviourCache = Live.SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
            }
            foreach (MonoBehaviour b in behaviourCache)
            {
                if (!b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy)
                {
                    yield return b;
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started)
                {
                    Call(b, message);
                }
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Register(GameObject go)
        {
            Live.Add(go);
            behaviourCache = null;
        }

        internal static void Added(Component component)
        {
            behaviourCache = null;
            if (building == 0 && component is MonoBehaviour && !component.gameObject.isPrefab && component.gameObject.activeInHierarchy)
            {
                Awaken(component.gameObject, false);
            }
        }

        // Awake (then OnEnable) for every script of the hierarchy that is active and not yet awake.
        static void Awaken(GameObject root, bool enableAwoken)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                if (!go.activeInHierarchy || go.destroyed || go.isPrefab)
                {
                    continue;
                }
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                        if (b.enabled && b)
                        {
                            Call(b, "OnEnable");
                        }
                    }
                    else if (enableAwoken && b.enabled)
                    {
                        Call(b, "OnEnable");
                    }
                }
            }
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (go.isPrefab || building > 0 || !Live.Contains(go))
            {
                return;
            }
            if (!wasActive && go.activeInHierarchy)
            {
                Awaken(go, true);
            }
            else if (wasActive && !go.activeInHierarchy)
            {
                foreach (GameObject g in Hierarchy(go))
                {
                    if (g != go && !g.activeSelf)
                    {
                        continue;
                    }
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        StopCoroutines(b, null);
                        if (b.awoken && b.enabled)
                        {
                            Call(b, "OnDisable");
                        }
                    }
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                pendingDestroys.Add((obj, Time.time + t));
            }
        }

        static void RunDestroys()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.at <= Time.time + 1e-5f)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
        }

        /// <summary>
        /// Neither path here calls OnDestroy. A script destroyed directly, with its hierarchy, or
        /// by a scene load gets only OnDisable, while Unity also sends it OnDestroy.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                DestroyHierarchy(go);
            }
            else if (obj is Component component && !(component is Transform))
            {
                if (component is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                behaviourCache = null;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyHierarchy(GameObject go)
        {
            Safe(() => Destroying?.Invoke(go));
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && b.enabled && go.activeInHierarchy)
                {
                    Call(b, "OnDisable");
                }
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
            Live.Remove(go);
            behaviourCache = null;
        }

        static void DoLoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            foreach (GameObject go in Live.ToArray())
            {
                if (go.transform.parent == null && !go.keep && !go.destroyed)
                {
                    DestroyHierarchy(go);
                }
            }
            pendingDestroys.RemoveAll(p => !p.target);
            ActiveScene = name;
            int before = Live.Count;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in Live.Skip(before).Where(g => g.transform.parent == null).ToArray())
            {
                Awaken(go, false);
            }
            startingScene = name;
            Safe(() => SceneLoaded?.Invoke(name));
        }

        /// <summary>
        /// This runs the routine to its first yield even when the owner's object is inactive. Unity
        /// refuses to start a coroutine on an inactive object and logs an error.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int close = typeName.IndexOf('>');
            Coroutine coroutine = new Coroutine
            {
                owner = owner,
                routine = routine,
                methodName = typeName.StartsWith("<") && close > 0 ? typeName.Substring(1, close - 1) : typeName
            };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && (methodName == null || c.methodName == methodName)))
            {
                c.done = true;
            }
        }

        // Runs a coroutine to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            bool more = false;
            Safe(() => more = c.routine.MoveNext());
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            c.frame = Time.frameCount;
            // Only WaitForSeconds delays a coroutine here. Anything else that is yielded, such as
            // a nested Coroutine, WaitForEndOfFrame or WaitForFixedUpdate, resumes it in the next
            // frame's coroutine pass. Unity instead waits for the nested routine to finish, or for
            // that point in the frame.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy))
                {
                    c.done = true;
                }
                // A coroutine goes on at the earliest in the frame after its last step.
                if (c.done || c.frame == Time.frameCount || Time.time < c.resumeAt)
                {
                    continue;
                }
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float rate)
        {
            invocations.Add(new Invocation { Owner = owner, Method = methodName, At = Time.time + time, Rate = rate });
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (!i.Owner)
                {
                    invocations.Remove(i);
                }
                else if (Time.time >= i.At && i.Owner.isActiveAndEnabled)
                {
                    Call(i.Owner, i.Method);
                    i.At += i.Rate;
                }
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject clone;
            try
            {
                clone = CloneObjects(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, pair.Value, map);
                    }
                }
            }
            finally
            {
                building--;
            }
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (building == 0)
            {
                Awaken(clone, false);
            }
            return (Object)map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && c)
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    clone.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObjects(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        static bool IsStandIn(Type type)
        {
            return type.Assembly == typeof(Engine).Assembly || type.Assembly.GetName().Name is "Bolt" or "Steamworks" or "Discord";
        }

        // The fields Instantiate copies: a script's public and [SerializeField] fields, and all of a
        // stand-in component's own state.
        static FieldInfo[] CopiedFields(Type type)
        {
            if (!copiedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != typeof(Object) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            continue;
                        }
                        if (IsStandIn(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = copiedFields[type] = list.ToArray();
            }
            return fields;
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && !type.IsGenericType) || IsStandIn(type) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), map));
            }
        }

        // Deep-copies a serialized value; references into the copied hierarchy point at the copies.
        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field of a [Serializable] class type stays null in the copy. Unity's copy
            // gives such a field a new default instance.
            if (value == null || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            // Through the map, two fields that shared one array, list or [Serializable] object
            // still share one copy. Unity's serializer gives each field its own copy unless the
            // field is marked [SerializeReference].
            if (!type.IsValueType && map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CloneValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map));
                }
                return copy;
            }
            if (!type.IsValueType && !IsStandIn(type) && !type.IsDefined(typeof(SerializableAttribute), false))
            {
                return value;
            }
            object clone = type.IsValueType ? value : typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(value, null);
            if (!type.IsValueType)
            {
                map[value] = clone;
            }
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                    {
                        f.SetValue(clone, CloneValue(f.GetValue(value), map));
                    }
                }
            }
            return clone;
        }
    }
}
