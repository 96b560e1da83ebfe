// Stand-in for Bolt's commands (Photon Bolt): the controller's input, executed on controller and owner.
namespace Bolt
{
    /// <summary>
    /// A command's input; it knows the command it belongs to, so QueueInput can hand that command on.
    /// </summary>
    public interface INetworkCommandData
    {
        Command Command { get; }
    }

    public abstract class Command
    {
        /// <summary>True the first time a command is executed; the stand-in never resimulates one.</summary>
        public bool IsFirstExecution => true;
    }
}
