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
    }

    /// <summary>
    /// Implements any state interface: property values stored by name, callbacks run when a set changes a value.
    /// </summary>
    internal class StateProxy : DispatchProxy
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        readonly Dictionary<string, Action> callbacks = new Dictionary<string, Action>();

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

        object Get(string property, Type type)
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

        void Set(string property, Type type, object value)
        {
            bool changed = !Equals(Get(property, type), value);
            Values[property] = value;
            if (changed && callbacks.TryGetValue(property, out Action callback))
            {
                callback();
            }
        }
    }
}
