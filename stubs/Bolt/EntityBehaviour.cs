// Stand-in for Bolt.EntityBehaviour (Photon Bolt): the script side of an entity, called by the library.
using System;
using UnityEngine;

namespace Bolt
{
    public class EntityBehaviour : MonoBehaviour
    {
        [NonSerialized]
        BoltEntity boltEntity;

        /// <summary>The BoltEntity on this object (added when the prefab has none); kept after the object is destroyed.</summary>
        public BoltEntity entity
        {
            get
            {
                if ((object)boltEntity == null)
                {
                    boltEntity = GetComponent<BoltEntity>();
                    if (boltEntity == null)
                    {
                        boltEntity = gameObject.AddComponent<BoltEntity>();
                    }
                }
                return boltEntity;
            }
        }

        public virtual void Attached()
        {
        }

        public virtual void Detached()
        {
        }

        public virtual void SimulateOwner()
        {
        }

        public virtual void SimulateController()
        {
        }

        public virtual void ControlGained()
        {
        }

        public virtual void ExecuteCommand(Command command, bool resetState)
        {
        }
    }

    public class EntityBehaviour<TState> : EntityBehaviour
    {
        /// <summary>The entity's state; every behaviour of the entity sees the same one.</summary>
        public TState state
        {
            get { return (TState)(object)entity.State; }
        }
    }
}
