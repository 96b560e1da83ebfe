/*
 * Bot player entity whose input comes from a helper chosen by its seat. SimulateOwner binds the
 * bot to its boat by the replicated boat id and, once bound, runs the paddle helper for the
 * Paddles_Left seat or the cannon helper for Cannon_Left; the helpers write the public trigger,
 * stick and button fields. SimulateController copies those fields into a PlayerCommands input each
 * tick, and ExecuteCommand applies it to the boat with the seat number.
 */
using UnityEngine;

public class AIPlayerController : Bolt.EntityBehaviour<IPlayer>
{
    public BoatController boatController { get; set; } = null;

    AIPaddleController aIPaddleController = new AIPaddleController();

    AICannonController aICannonController = new AICannonController();

    public float LeftTrigger;

    public float RightTrigger;

    public Vector2 LeftController;

    public Vector2 RightController;

    public bool ButtonSouth = false;

    public bool ButtonWest = false;

    public bool ButtonNorth = false;

    public bool ButtonEast = false;

    public override void Attached()
    {
        AssignBoatToPlayer();

        // A change of the replicated boat id reruns the lookup, so a reassigned bot follows its
        // new boat.
        state.AddCallback("boat", () => {
            AssignBoatToPlayer();
        });

        // Both sticks start at y = 1; the paddle helper flips the y sign each stroke and reads it
        // to pick trigger values, so this start sets the first stroke.
        LeftController = new Vector2(0, 1);
        RightController = new Vector2(0, 1);
        LeftTrigger = 0;
        RightTrigger = 0;
        // The helpers reach these fields through this back reference, so it must be set before
        // SimulateOwner runs them.
        aIPaddleController.aIPlayerController = this;
        aICannonController.aIPlayerController = this;
    }

    private void AssignBoatToPlayer()
    {
        var boatArray = GameObject.FindGameObjectsWithTag("Boat");
        foreach (GameObject boat in boatArray)
        {
            var currentBoatController = boat.GetComponent<BoatController>();
            // Boat id 0 is skipped, and with several matching boats the last one found is kept.
            if (state.boat != 0 && currentBoatController.state.boatId == state.boat)
            {
                this.boatController = currentBoatController;
            }
        }
    }
     
    public override void SimulateOwner()
    {
        if (!boatController)
        {
            AssignBoatToPlayer();
            // Neither helper runs in a tick with no bound boat.
            return;
        }

        if (state.position == (int)BoatPositionEnum.Paddles_Left)
        {
            aIPaddleController.Execute();
        }
        else if (state.position == (int)BoatPositionEnum.Cannon_Left)
        {
            aICannonController.Execute();
        }
    }

    public override void SimulateController( )
    {
        IPlayerCommandsInput input = PlayerCommands.Create();
        input.ButtonNorth = ButtonNorth;
        input.ButtonSouth = ButtonSouth;
        input.ButtonWest = ButtonWest;
        input.ButtonEast = ButtonEast;
        input.LeftTrigger = LeftTrigger;
        input.RightTrigger = RightTrigger;
        input.LeftController = LeftController;
        input.RightController = RightController;
        entity.QueueInput(input);
    }

    public override void ExecuteCommand(Bolt.Command command, bool resetState)
    {
        PlayerCommands cmd = (PlayerCommands)command;
        // Input is applied only when resetState is false, and dropped while no boat is bound.
        if (resetState == false)
        {
            if (boatController)
            {
                boatController.ApplyInput(cmd.Input, state.position, entity.HasControl);
            }
        }
    }
}
