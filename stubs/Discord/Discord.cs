// Stand-in for the Discord game SDK (namespace Discord): a client that keeps the activity and reports accepted invites.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum CreateFlags
    {
        NoRequireDiscord = 1
    }

    public enum Result
    {
        Ok = 0
    }

    public class Discord
    {
        static readonly Queue<string> acceptedInvites = new Queue<string>();

        readonly ActivityManager activityManager = new ActivityManager();

        public Discord(long clientId, UInt64 flags)
        {
        }

        /// <summary>Host-facing: the user accepts an invite; OnActivityJoin(secret) runs at the next RunCallbacks.</summary>
        public static void AcceptInvite(string secret)
        {
            acceptedInvites.Enqueue(secret);
        }

        public ActivityManager GetActivityManager()
        {
            return activityManager;
        }

        public LobbyManager GetLobbyManager()
        {
            return new LobbyManager();
        }

        public void RunCallbacks()
        {
            activityManager.RunCallbacks();
            while (acceptedInvites.Count > 0)
            {
                activityManager.RaiseActivityJoin(acceptedInvites.Dequeue());
            }
        }
    }

    public class ActivityManager
    {
        readonly List<Action> pending = new List<Action>();

        /// <summary>Host-facing: the activity last set through UpdateActivity (State is null before any).</summary>
        public static Activity Current { get; private set; }

        public event Action<string> OnActivityJoin;

        /// <summary>Keeps the activity; the callback hears Result.Ok at the next RunCallbacks.</summary>
        public void UpdateActivity(Activity activity, Action<Result> callback)
        {
            Current = activity;
            pending.Add(() => callback(Result.Ok));
        }

        internal void RunCallbacks()
        {
            Action[] calls = pending.ToArray();
            pending.Clear();
            foreach (Action call in calls)
            {
                call();
            }
        }

        internal void RaiseActivityJoin(string secret)
        {
            OnActivityJoin?.Invoke(secret);
        }
    }

    /// <summary>Nothing calls the lobby manager; DiscordManager only keeps it.</summary>
    public class LobbyManager
    {
    }

    public struct Activity
    {
        public string State;
        public string Details;
        public ActivityParty Party;
        public ActivitySecrets Secrets;
    }

    public struct ActivityParty
    {
        public string Id;
        public PartySize Size;
    }

    public struct PartySize
    {
        public int CurrentSize;
        public int MaxSize;
    }

    public struct ActivitySecrets
    {
        public string Match;
        public string Join;
        public string Spectate;
    }
}
