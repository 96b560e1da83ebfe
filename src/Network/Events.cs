/// <summary>
/// A networked event, as the networking library would generate it, like the events below.
/// </summary>
public class SendGameOverEvent : Bolt.Event
{
    public int winnerBoatId { get; set; }

    public static SendGameOverEvent Create()
    {
        return new SendGameOverEvent();
    }
}

public class RestartEvent : Bolt.Event
{
    public static RestartEvent Create()
    {
        return new RestartEvent();
    }
}

public class SendUserData : Bolt.Event
{
    public string username { get; set; }

    public static SendUserData Create()
    {
        return new SendUserData();
    }
}

public class MessageEvent : Bolt.Event
{
    public string MessageString { get; set; }

    public static MessageEvent Create()
    {
        return new MessageEvent();
    }
}

namespace Bolt
{
    /// <summary>
    /// The listener, with one OnEvent per event.
    /// </summary>
    public class GlobalEventListener : GlobalEventListenerBase
    {
        public virtual void OnEvent(SendGameOverEvent evnt)
        {
        }

        public virtual void OnEvent(RestartEvent evnt)
        {
        }

        public virtual void OnEvent(SendUserData evnt)
        {
        }

        public virtual void OnEvent(MessageEvent evnt)
        {
        }
    }
}
