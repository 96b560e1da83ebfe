// Stand-in for BoltEntity (Photon Bolt): the networked object; holds its state, control and queued input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Bolt
{
    /// <summary>
    /// Its fields are run-time only ([NonSerialized]), so an engine Instantiate gives a fresh, unattached entity.
    /// </summary>
    public class BoltEntity : MonoBehaviour
    {
        [NonSerialized]
        StateProxy state;
        [NonSerialized]
        readonly List<INetworkCommandData> commands = new List<INetworkCommandData>();
        [NonSerialized]
        readonly Queue<Command> remoteCommands = new Queue<Command>();

        /// <summary>The id peers know the entity by (0 until the server gives one); the prefab it was made from.</summary>
        [field: NonSerialized]
        internal int NetworkId { get; set; }

        [field: NonSerialized]
        internal PrefabId Prefab { get; set; }

        [field: NonSerialized]
        internal EntityBehaviour[] Behaviours { get; private set; } = new EntityBehaviour[0];

        /// <summary>True in the process that simulates the entity (the one that instantiated it; the server for scene objects).</summary>
        [field: NonSerialized]
        internal bool IsOwner { get; private set; }

        [field: NonSerialized]
        internal bool IsSceneEntity { get; private set; }

        /// <summary>The remote peer given control with AssignControl; null when this process has it or nobody does.</summary>
        [field: NonSerialized]
        internal BoltConnection Controller { get; private set; }

        [field: NonSerialized]
        public bool IsAttached { get; private set; }

        [field: NonSerialized]
        public bool HasControl { get; private set; }

        public void TakeControl()
        {
            if (HasControl)
            {
                return;
            }
            HasControl = true;
            Controller = null;
            ForEachBehaviour(behaviour => behaviour.ControlGained());
        }

        /// <summary>
        /// Gives control to a remote peer; ControlGained runs in that peer's process.
        /// </summary>
        public void AssignControl(BoltConnection connection)
        {
            if (Controller == connection && !HasControl)
            {
                return;
            }
            HasControl = false;
            Controller = connection;
            Remote.ControlAssigned(this, connection);
        }

        public void QueueInput(INetworkCommandData input)
        {
            commands.Add(input);
        }

        public static implicit operator GameObject(BoltEntity entity)
        {
            return (object)entity == null ? null : entity.gameObject;
        }

        /// <summary>The state behind the EntityBehaviour&lt;TState&gt; on this object; null when it has none.</summary>
        internal StateProxy State
        {
            get
            {
                if (state == null)
                {
                    foreach (EntityBehaviour behaviour in GetComponents<EntityBehaviour>())
                    {
                        for (Type type = behaviour.GetType(); type != null && state == null; type = type.BaseType)
                        {
                            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(EntityBehaviour<>))
                            {
                                Type stateType = type.GetGenericArguments()[0];
                                state = (StateProxy)DispatchProxy.Create(stateType, typeof(StateProxy));
                                state.Interface = stateType;
                            }
                        }
                    }
                }
                return state;
            }
        }

        internal void Attach(bool isOwner, bool isSceneEntity)
        {
            Behaviours = GetComponents<EntityBehaviour>();
            IsOwner = isOwner;
            IsSceneEntity = isSceneEntity;
            IsAttached = true;
            ForEachBehaviour(behaviour => behaviour.Attached());
        }

        internal void Detach()
        {
            IsAttached = false;
            HasControl = false;
            commands.Clear();
            remoteCommands.Clear();
            ForEachBehaviour(behaviour => behaviour.Detached());
        }

        internal INetworkCommandData[] TakeCommands()
        {
            INetworkCommandData[] queued = commands.ToArray();
            commands.Clear();
            return queued;
        }

        /// <summary>Server side: a command received from the controlling client.</summary>
        internal void QueueRemoteCommand(Command command)
        {
            remoteCommands.Enqueue(command);
        }

        /// <summary>One received command per fixed step, or all of them when more than five wait.</summary>
        internal Command[] TakeRemoteCommands()
        {
            int count = remoteCommands.Count > 5 ? remoteCommands.Count : Math.Min(1, remoteCommands.Count);
            Command[] taken = new Command[count];
            for (int i = 0; i < count; i++)
            {
                taken[i] = remoteCommands.Dequeue();
            }
            return taken;
        }

        internal void ForEachBehaviour(Action<EntityBehaviour> call)
        {
            foreach (EntityBehaviour behaviour in Behaviours)
            {
                Engine.Safe(() => call(behaviour));
            }
        }
    }
}
