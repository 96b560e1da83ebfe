// Stand-in for Bolt's entity state (Photon Bolt): IState, NetworkTransform and the object behind a state interface.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Bolt
{
    /// <summary>
    /// Base of the project's state interfaces (IBoat, IPlayer...).
    /// </summary>
    public interface IState
    {
        void SetTransforms(NetworkTransform transform, Transform simulate);

        void AddCallback(string path, Action callback);
    }

    /// <summary>
    /// A transform property of a state; SetTransforms binds it to the Transform whose pose it carries.
    /// </summary>
    public class NetworkTransform
    {
        internal Transform Simulate { get; set; }

        /// <summary>On a proxy: the owner's pose last received (local position and rotation), applied every frame.</summary>
        internal bool Received { get; set; }

        internal Vector3 Position { get; set; }

        internal Quaternion Rotation { get; set; }
    }

    /// <summary>
    /// Implements any state interface: property values stored by name. A set that changes a value marks it, and the
    /// library runs the marked properties' callbacks after each fixed step, as Bolt does, so after the Start of a new
    /// entity's scripts (and a value set twice in a row, like boatId = -1 then the id, calls back once with the final value).
    /// </summary>
    internal class StateProxy : DispatchProxy
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        readonly Dictionary<string, Action> callbacks = new Dictionary<string, Action>();
        readonly List<string> changed = new List<string>();

        /// <summary>The state interface this proxy implements (IBoat, IPlayer...).</summary>
        internal Type Interface { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            string name = targetMethod.Name;
            if (name == "SetTransforms")
            {
                ((NetworkTransform)args[0]).Simulate = (Transform)args[1];
                return null;
            }
            if (name == "AddCallback")
            {
                string path = (string)args[0];
                callbacks.TryGetValue(path, out Action existing);
                callbacks[path] = existing + (Action)args[1];
                return null;
            }
            if (name.StartsWith("get_"))
            {
                return Get(name.Substring(4), targetMethod.ReturnType);
            }
            Set(name.Substring(4), targetMethod.GetParameters()[0].ParameterType, args[0]);
            return null;
        }

        internal object Get(string property, Type type)
        {
            if (!Values.TryGetValue(property, out object value))
            {
                if (type == typeof(NetworkTransform))
                {
                    value = new NetworkTransform();
                }
                else if (type.IsValueType)
                {
                    value = Activator.CreateInstance(type);
                }
                Values[property] = value;
            }
            return value;
        }

        /// <summary>Stores a value (set here or received from the owner) and marks it when it changes.</summary>
        internal void Set(string property, Type type, object value)
        {
            if (!Equals(Get(property, type), value) && !changed.Contains(property))
            {
                changed.Add(property);
            }
            Values[property] = value;
        }

        internal void RunCallbacks()
        {
            if (changed.Count == 0)
            {
                return;
            }
            string[] due = changed.ToArray();
            changed.Clear();
            foreach (string property in due)
            {
                if (callbacks.TryGetValue(property, out Action callback))
                {
                    Engine.Safe(callback);
                }
            }
        }

        internal Type PropertyType(string property)
        {
            return Interface.GetProperty(property)?.PropertyType;
        }
    }
}
