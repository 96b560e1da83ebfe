using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AIPaddleController
{
    public AIPlayerController aIPlayerController;
    float movementTimer = 0;
    float nextMovementThreshold = 1;
    List<Vector3> positions = new List<Vector3>();
    bool initialized = false;
    NavMeshPath path;
    Vector3 desiredPosition;

    public void Execute()
    {
        if (!initialized)
        {
            initialized = true;
            path = new NavMeshPath();
            // The path is built on the first Execute rather than at construction, because
            // boatController is assigned only after the boat is found.
            CalculateNewPositions(aIPlayerController.boatController);
        }
        else if (positions.Count == 0)
        {
            // The last target had no path, so another one is tried.
            CalculateNewPositions(aIPlayerController.boatController);
        }

        if(positions.Count>0)
        for(int i = 0; i < path.corners.Length-1; i++) { 
            Debug.DrawLine(path.corners[i], path.corners[i+1], Color.green);
        }

        // If theres some positions to follow do it
        if (positions.Count > 0)
        {

            // Get the current top position
            Vector3 currentPosition = positions[0];

            // If the boat is near enough the current position delete it
            if (Vector3.Distance(aIPlayerController.boatController.transform.position, currentPosition) < 4)
            {
                // Within 4 units counts as reached; when the list empties, a new random target is
                // chosen at once, so the bot never idles.
                positions.RemoveAt(0);
                // If there is no more positions calculate new ones
                if (positions.Count == 0)
                {
                    CalculateNewPositions(aIPlayerController.boatController);
                }
            }
            Debug.DrawRay(aIPlayerController.boatController.transform.position, aIPlayerController.boatController.transform.forward * 10, Color.blue);
            Debug.DrawLine(aIPlayerController.boatController.transform.position, currentPosition, Color.red);
            // Choose direction
            Vector3 forwardBoat = aIPlayerController.boatController.transform.forward;
            Vector3 objectiveDirection = currentPosition - aIPlayerController.boatController.transform.position;

            // Get angle between the direction and the boat
            float mAngle = Vector3.SignedAngle(forwardBoat, objectiveDirection, Vector3.up);

            // Turn left or right depending on the direction of the target
            if (mAngle>10)
            {
                MoveRight();
            }
            else if(mAngle<-10)
            {
                MoveLeft();
            }
            else
            {
                // If it is in the right side and is away from the point move forward
                if (Vector3.Distance(aIPlayerController.boatController.transform.position, desiredPosition) > 4)
                {
                    MoveForward();
                }
            }
        }
    }
    private void CalculateNewPositions(BoatController boatController)
    {
        int mapRadius= 30;
        // Calculate random position in the map
        desiredPosition = new Vector3(Random.Range(mapRadius*-1,mapRadius), 0.8f, Random.Range(mapRadius * -1, mapRadius));
         // An area mask of -1 allows every NavMesh area. If no path is found the corner list is
         // empty, positions stays empty and the next Execute picks a new target.
         NavMesh.CalculatePath(boatController.transform.position, desiredPosition, -1, path);

        positions = new List<Vector3>(path.corners);

        // Get rid of the first corner which is the boat position
        if (positions.Count > 0)
            positions.RemoveAt(0);
    }

    /// <summary>
    /// A paddle stroke alternates stick direction. Triggers are pressed only on the half when the
    /// stick was up, so power comes once per full cycle. The interval between flips is random, 0.5
    /// to 1.5 seconds.
    /// </summary>
    private void MoveForward()
    {
        movementTimer += Time.deltaTime;
        if (movementTimer > nextMovementThreshold)
        {
            if (aIPlayerController.LeftController.y == 1)
            {
                aIPlayerController.LeftTrigger = 1;
                aIPlayerController.RightTrigger = 1;
            }
            else
            {
                aIPlayerController.LeftTrigger = 0;
                aIPlayerController.RightTrigger = 0;
            }
            // Flipping y between 1 and -1 depends on Attached setting both sticks to (0, 1); a y
            // of 0 would never change.
            aIPlayerController.LeftController = new Vector2(0, aIPlayerController.LeftController.y * -1);
            aIPlayerController.RightController = new Vector2(0, aIPlayerController.RightController.y * -1);
            movementTimer = 0;

            //Next paddle move threshold
            nextMovementThreshold = Random.Range(0.5f, 1.5f);
        }
    }
    /// <summary>
    /// This matches MoveForward, but triggers are pressed on the down half and the interval is
    /// fixed at 1 second.
    /// </summary>
    private void MoveBack()
    {
        movementTimer += Time.deltaTime;
        if (movementTimer > 1)
        {
            if (aIPlayerController.LeftController.y == -1)
            {
                aIPlayerController.LeftTrigger = 1;
                aIPlayerController.RightTrigger = 1;
            }
            else
            {
                aIPlayerController.LeftTrigger = 0;
                aIPlayerController.RightTrigger = 0;
            }
            aIPlayerController.LeftController = new Vector2(0, aIPlayerController.LeftController.y * -1);
            aIPlayerController.RightController = new Vector2(0, aIPlayerController.RightController.y * -1);
            movementTimer = 0;
        }
    }
    /// <summary>
    /// Only one side's trigger is pressed, and which side depends on the stick phase, so the boat
    /// turns. MoveRight is the mirror image.
    /// </summary>
    private void MoveLeft()
    {
        movementTimer += Time.deltaTime;
        if (movementTimer > 1)
        {
            if (aIPlayerController.LeftController.y == -1)
            {
                aIPlayerController.LeftTrigger = 1;
                aIPlayerController.RightTrigger = 0;
            }
            else
            {
                aIPlayerController.LeftTrigger = 0;
                aIPlayerController.RightTrigger = 1;
            }
            aIPlayerController.LeftController = new Vector2(0, aIPlayerController.LeftController.y * -1);
            aIPlayerController.RightController = new Vector2(0, aIPlayerController.RightController.y * -1);
            movementTimer = 0;
        }
    }
    private void MoveRight()
    {
        movementTimer += Time.deltaTime;
        if (movementTimer > 1)
        {
            if (aIPlayerController.LeftController.y == -1)
            {
                aIPlayerController.LeftTrigger = 0;
                aIPlayerController.RightTrigger = 1;
            }
            else
            {
                aIPlayerController.LeftTrigger = 1;
                aIPlayerController.RightTrigger = 0;
            }
            aIPlayerController.LeftController = new Vector2(0, aIPlayerController.LeftController.y * -1);
            aIPlayerController.RightController = new Vector2(0, aIPlayerController.RightController.y * -1);
            movementTimer = 0;
        }
    }
}
