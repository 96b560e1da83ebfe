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
        object state;
        [NonSerialized]
        readonly List<Command> commands = new List<Command>();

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
            HasControl = false;
            Controller = connection;
        }

        public void QueueInput(INetworkCommandData input)
        {
            commands.Add(input.Command);
        }

        public static implicit operator GameObject(BoltEntity entity)
        {
            return (object)entity == null ? null : entity.gameObject;
        }

        internal TState GetState<TState>()
        {
            if (state == null)
            {
                state = DispatchProxy.Create<TState, StateProxy>();
            }
            return (TState)state;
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
            ForEachBehaviour(behaviour => behaviour.Detached());
        }

        internal Command[] TakeCommands()
        {
            Command[] queued = commands.ToArray();
            commands.Clear();
            return queued;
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
