// Stand-in for BoltNetwork and BoltLauncher (Photon Bolt): the network's local side; Remote links it to other processes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Bolt
{
    public static class BoltLauncher
    {
        public static void StartServer()
        {
            BoltNetwork.Start(BoltNetworkModes.Server, false);
        }

        public static void StartClient()
        {
            BoltNetwork.Start(BoltNetworkModes.Client, false);
        }

        /// <summary>Single player runs as a server that takes no connections.</summary>
        public static void StartSinglePlayer()
        {
            BoltNetwork.Start(BoltNetworkModes.Server, true);
        }

        public static void Shutdown()
        {
            BoltNetwork.Shutdown();
        }
    }

    /// <summary>
    /// Hooks the engine's loop: BoltStartDone the frame after a start, scene entities and global behaviours on scene
    /// loads, entity simulation each fixed step. Not static, so the global BoltNetwork can inherit its members.
    /// </summary>
    public class BoltNetwork
    {
        protected BoltNetwork()
        {
        }

        internal static readonly Dictionary<PrefabId, GameObject> Prefabs = new Dictionary<PrefabId, GameObject>();
        /// <summary>The attached entities, in the order they were attached.</summary>
        internal static readonly List<BoltEntity> Entities = new List<BoltEntity>();
        static readonly Dictionary<Type, Component> globalBehaviours = new Dictionary<Type, Component>();
        static GameObject behavioursObject;
        static BoltNetworkModes mode;
        static bool singlePlayer;
        static bool sceneLoadedWhileRunning;
        static int startDoneAfterFrames = -1;

        public static bool IsServer
        {
            get { return mode == BoltNetworkModes.Server; }
        }

        public static bool IsRunning
        {
            get { return mode != BoltNetworkModes.None; }
        }

        public static bool IsSinglePlayer
        {
            get { return singlePlayer; }
        }

        /// <summary>A client's connection to the server; null until a client has connected.</summary>
        public static BoltConnection Server { get; internal set; }

        /// <summary>Host-facing: the prefab that Instantiate(id) copies.</summary>
        public static void RegisterPrefab(PrefabId id, GameObject prefab)
        {
            Prefabs[id] = prefab;
        }

        public static BoltEntity Instantiate(PrefabId prefabId)
        {
            return Attach((GameObject)UnityEngine.Object.Instantiate(Prefabs[prefabId]), true, false, prefabId);
        }

        public static BoltEntity Instantiate(PrefabId prefabId, Vector3 position, Quaternion rotation)
        {
            return Attach((GameObject)UnityEngine.Object.Instantiate(Prefabs[prefabId], position, rotation), true, false, prefabId);
        }

        public static void Destroy(BoltEntity entity)
        {
            Destroy(entity.gameObject);
        }

        public static void Destroy(GameObject gameObject)
        {
            Detach(gameObject.GetComponent<BoltEntity>());
            UnityEngine.Object.Destroy(gameObject);
        }

        public static void LoadScene(string scene)
        {
            SceneManager.LoadScene(scene);
        }

        /// <summary>
        /// Detaches every entity and destroys the instantiated ones, closes the links to other processes and this
        /// process's session, and removes the global behaviours.
        /// </summary>
        public static void Shutdown()
        {
            foreach (BoltEntity entity in Entities.ToArray())
            {
                Detach(entity);
                if (!entity.IsSceneEntity && entity != null)
                {
                    UnityEngine.Object.Destroy(entity.gameObject);
                }
            }
            mode = BoltNetworkModes.None;
            singlePlayer = false;
            startDoneAfterFrames = -1;
            Server = null;
            Remote.Stop();
            Matchmaking.BoltMatchmaking.CloseSession();
            UpdateGlobalBehaviours();
        }

        internal static void Start(BoltNetworkModes startMode, bool startSinglePlayer)
        {
            Remote.Stop();
            mode = startMode;
            singlePlayer = startSinglePlayer;
            startDoneAfterFrames = 1;
            if (startMode == BoltNetworkModes.Server && !startSinglePlayer)
            {
                Remote.Listen();
            }
            UpdateGlobalBehaviours();
        }

        [ModuleInitializer]
        internal static void HookEngine()
        {
            Engine.SceneLoaded += OnSceneLoaded;
            Engine.SceneStarted += OnSceneStarted;
            Engine.FixedStep += OnFixedStep;
            Engine.FrameEnd += OnFrameEnd;
            Engine.Destroying += OnDestroying;
        }

        /// <summary>
        /// Attaches the entity on the object: an owned one is announced to the clients; prepare (a proxy's received
        /// state) runs before Attached.
        /// </summary>
        internal static BoltEntity Attach(GameObject gameObject, bool isOwner, bool isSceneEntity, PrefabId prefab, Action<BoltEntity> prepare = null)
        {
            BoltEntity entity = gameObject.GetComponent<BoltEntity>();
            if (entity == null)
            {
                entity = gameObject.AddComponent<BoltEntity>();
            }
            entity.Prefab = prefab;
            if (isOwner)
            {
                Remote.Announce(entity);
            }
            prepare?.Invoke(entity);
            Entities.Add(entity);
            entity.Attach(isOwner, isSceneEntity);
            return entity;
        }

        static void Detach(BoltEntity entity)
        {
            if ((object)entity != null && entity.IsAttached)
            {
                Entities.Remove(entity);
                Remote.Detached(entity);
                entity.Detach();
            }
        }

        /// <summary>
        /// A scene built and awakened under a running network: its entities are attached (owned by the server).
        /// </summary>
        static void OnSceneLoaded(string scene)
        {
            sceneLoadedWhileRunning = IsRunning;
            if (IsRunning)
            {
                foreach (BoltEntity entity in SceneEntities())
                {
                    Attach(entity.gameObject, IsServer, true, default);
                }
            }
            UpdateGlobalBehaviours();
        }

        /// <summary>
        /// After the first Start pass of a scene loaded under a running network, the listeners hear SceneLoadLocalDone.
        /// </summary>
        static void OnSceneStarted(string scene)
        {
            if (IsRunning && sceneLoadedWhileRunning)
            {
                Remote.SceneStarted();
                GlobalEventListenerBase.ForEach(listener => listener.SceneLoadLocalDone(scene, null));
            }
        }

        static IEnumerable<BoltEntity> SceneEntities()
        {
            return Resources.FindObjectsOfTypeAll<EntityBehaviour>()
                .Where(behaviour => behaviour != null && behaviour.gameObject.activeInHierarchy)
                .Select(behaviour => behaviour.entity)
                .Distinct()
                .Where(entity => !entity.IsAttached)
                .ToList();
        }

        /// <summary>
        /// Per attached entity: SimulateController on the controller, the queued commands executed once (a client also
        /// sends them to the server, which executes those it receives), SimulateOwner on the owner.
        /// </summary>
        static void OnFixedStep()
        {
            foreach (BoltEntity entity in Entities.ToArray())
            {
                if (entity == null)
                {
                    Detach(entity);
                    continue;
                }
                if (entity.IsAttached && entity.HasControl)
                {
                    entity.ForEachBehaviour(behaviour => behaviour.SimulateController());
                }
                foreach (INetworkCommandData input in entity.TakeCommands())
                {
                    entity.ForEachBehaviour(behaviour => behaviour.ExecuteCommand(input.Command, false));
                    if (mode == BoltNetworkModes.Client && entity.HasControl)
                    {
                        Remote.SendCommand(entity, input);
                    }
                }
                foreach (Command command in entity.TakeRemoteCommands())
                {
                    entity.ForEachBehaviour(behaviour => behaviour.ExecuteCommand(command, false));
                }
                if (entity.IsAttached && entity.IsOwner)
                {
                    entity.ForEachBehaviour(behaviour => behaviour.SimulateOwner());
                }
            }
            RunCallbacks();
        }

        /// <summary>The callbacks of the state values that changed since last run.</summary>
        static void RunCallbacks()
        {
            foreach (BoltEntity entity in Entities.ToArray())
            {
                if (entity.IsAttached)
                {
                    entity.State?.RunCallbacks();
                }
            }
        }

        static void OnFrameEnd()
        {
            if (startDoneAfterFrames > 0)
            {
                startDoneAfterFrames--;
            }
            else if (startDoneAfterFrames == 0)
            {
                startDoneAfterFrames = -1;
                GlobalEventListenerBase.ForEach(listener => listener.BoltStartDone());
            }
            Remote.Update();
        }

        static void OnDestroying(GameObject gameObject)
        {
            Detach(gameObject.GetComponent<BoltEntity>());
        }

        /// <summary>
        /// Creates on "BoltBehaviours" each [BoltGlobalBehaviour] type that fits the running mode and the loaded scene,
        /// and removes those that no longer fit.
        /// </summary>
        static void UpdateGlobalBehaviours()
        {
            BoltNetworkModes current = IsServer ? BoltNetworkModes.Server : BoltNetworkModes.Client;
            foreach (Type type in GlobalBehaviourTypes())
            {
                BoltGlobalBehaviourAttribute attribute = type.GetCustomAttribute<BoltGlobalBehaviourAttribute>();
                bool wanted = IsRunning && (attribute.Mode & current) != 0
                    && (attribute.Scenes.Length == 0 || attribute.Scenes.Contains(Engine.ActiveScene));
                globalBehaviours.TryGetValue(type, out Component existing);
                if (wanted && existing == null)
                {
                    if (behavioursObject == null)
                    {
                        behavioursObject = new GameObject("BoltBehaviours");
                        UnityEngine.Object.DontDestroyOnLoad(behavioursObject);
                    }
                    globalBehaviours[type] = behavioursObject.AddComponent(type);
                }
                else if (!wanted && existing != null)
                {
                    // Disabled at once so it hears nothing more before the destroy takes effect.
                    ((Behaviour)existing).enabled = false;
                    UnityEngine.Object.Destroy(existing);
                    globalBehaviours.Remove(type);
                }
            }
        }

        static IEnumerable<Type> GlobalBehaviourTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(name => name.Name == "Bolt"))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(type => type != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.GetCustomAttribute<BoltGlobalBehaviourAttribute>() != null)
                    {
                        yield return type;
                    }
                }
            }
        }
    }
}

/// <summary>
/// The project names BoltNetwork both as Bolt.BoltNetwork and, without a using, as BoltNetwork: the same members.
/// </summary>
public class BoltNetwork : Bolt.BoltNetwork
{
    BoltNetwork()
    {
    }
}
