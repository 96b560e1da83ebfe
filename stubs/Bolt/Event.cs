// Stand-in for Bolt's events and global listeners (Photon Bolt): Event, GlobalEventListenerBase, BoltGlobalBehaviourAttribute.
using System;
using UdpKit;
using UnityEngine;

namespace Bolt
{
    /// <summary>
    /// Base of the project's events; Send reaches everyone (the library's default target): every live
    /// GlobalEventListener's OnEvent for the event's type here, and the peers (server → clients, client → server,
    /// which passes it on to the other clients).
    /// </summary>
    public abstract class Event
    {
        /// <summary>The connection of the peer that sent the event; null when raised in this process.</summary>
        public BoltConnection RaisedBy { get; internal set; }

        public void Send()
        {
            GlobalEventListenerBase.Deliver(this);
            Remote.SendEvent(this, null);
        }
    }

    /// <summary>
    /// The library's callbacks; the project's Bolt.GlobalEventListener adds one OnEvent per event.
    /// </summary>
    public class GlobalEventListenerBase : MonoBehaviour
    {
        public virtual void BoltStartDone()
        {
        }

        public virtual void SceneLoadLocalDone(string scene, IProtocolToken token)
        {
        }

        public virtual void SceneLoadRemoteDone(BoltConnection connection, IProtocolToken token)
        {
        }

        public virtual void Disconnected(BoltConnection connection)
        {
        }

        public virtual void SessionListUpdated(Map<Guid, UdpSession> sessionList)
        {
        }

        /// <summary>
        /// Calls every live listener (in the scene or kept, active and enabled); a listener that throws is logged.
        /// </summary>
        internal static void ForEach(Action<GlobalEventListenerBase> call)
        {
            foreach (GlobalEventListenerBase listener in Resources.FindObjectsOfTypeAll<GlobalEventListenerBase>())
            {
                if (listener && listener.isActiveAndEnabled)
                {
                    Engine.Safe(() => call(listener));
                }
            }
        }

        internal static void Deliver(Event evnt)
        {
            ForEach(listener =>
            {
                listener.GetType().GetMethod("OnEvent", new[] { evnt.GetType() })?.Invoke(listener, new object[] { evnt });
            });
        }
    }

    /// <summary>
    /// Marks a listener the library creates on "BoltBehaviours" while it runs in the mode and one of the scenes is loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BoltGlobalBehaviourAttribute : Attribute
    {
        public BoltGlobalBehaviourAttribute()
        {
            Mode = BoltNetworkModes.Server | BoltNetworkModes.Client;
            Scenes = new string[0];
        }

        public BoltGlobalBehaviourAttribute(BoltNetworkModes mode, params string[] scenes)
        {
            Mode = mode;
            Scenes = scenes;
        }

        internal BoltNetworkModes Mode { get; }

        internal string[] Scenes { get; }
    }
}
