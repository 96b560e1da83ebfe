using Bolt;
using UnityEngine;

/// <summary>
/// The input of the player's command, as the networking library would generate it: what a controller queues each step.
/// </summary>
public interface IPlayerCommandsInput : INetworkCommandData
{
    bool ButtonNorth { get; set; }
    bool ButtonSouth { get; set; }
    bool ButtonWest { get; set; }
    bool ButtonEast { get; set; }
    bool DPadUp { get; set; }
    bool DPadRight { get; set; }
    bool DPadDown { get; set; }
    bool DPadLeft { get; set; }
    float LeftTrigger { get; set; }
    float RightTrigger { get; set; }
    Vector2 LeftController { get; set; }
    Vector2 RightController { get; set; }
    int PositionSwitch { get; set; }
}

public class PlayerCommands : Command
{
    public IPlayerCommandsInput Input { get; private set; }

    /// <summary>
    /// A new command; its input is returned to be filled and handed to entity.QueueInput.
    /// </summary>
    public static IPlayerCommandsInput Create()
    {
        PlayerCommands command = new PlayerCommands();
        command.Input = new PlayerCommandsInput(command);
        return command.Input;
    }

    class PlayerCommandsInput : IPlayerCommandsInput
    {
        public PlayerCommandsInput(Command command)
        {
            Command = command;
        }

        public Command Command { get; }
        public bool ButtonNorth { get; set; }
        public bool ButtonSouth { get; set; }
        public bool ButtonWest { get; set; }
        public bool ButtonEast { get; set; }
        public bool DPadUp { get; set; }
        public bool DPadRight { get; set; }
        public bool DPadDown { get; set; }
        public bool DPadLeft { get; set; }
        public float LeftTrigger { get; set; }
        public float RightTrigger { get; set; }
        public Vector2 LeftController { get; set; }
        public Vector2 RightController { get; set; }
        public int PositionSwitch { get; set; }
    }
}
