/*
 * Lets the sail station drop the anchor and weigh it again. The anchor flag is kept both locally
 * and in the boat's replicated state. On the server, BoatController.ApplyInput forwards input
 * here. Pulling both triggers sets the anchor, and clockwise turns of the right stick are counted
 * quarter by quarter until enough turns release it. While anchored, every physics step zeroes the
 * boat's velocity. Clients do not use input here; they get the flag through the boat's state
 * callback.
 */
using UnityEngine;

public class AnchorController : MonoBehaviour
{   
    // Input variables
    Vector2 stickInput;
    /// <summary>
    /// Values 0 to 3 run clockwise, so the next quadrant in a clockwise turn is always the previous
    /// value plus one, wrapping modulo 4; center is set apart at -1.
    /// </summary>
    enum QuadrantType { topLeft, topRight, bottomRight, bottomLeft, center = -1 }
    QuadrantType currQuadrant;
    QuadrantType lastQuadrant;
    int spinCount = 0;
    /// <summary>
    /// Compared against quarter-turn steps, so 40 means ten full clockwise circles.
    /// </summary>
    float rollUpLimit = 40f;

    // Anchor variables
    bool _isAnchored;
    public bool IsAnchored { get => _isAnchored; set => _isAnchored = value; }
    BoatController boat;
    Rigidbody boatRB;

    // Start is called before the first frame update
    void Start()
    {
        // Initialize boat components
        boat = transform.parent.parent.GetComponent<BoatController>();
        boatRB = boat.GetComponent<Rigidbody>();

        IsAnchored = false;
    }

    void FixedUpdate()
    {
        if (IsAnchored)
        {
            boatRB.velocity = Vector3.zero;
        }
    }

    public void ApplyInput(IPlayerCommandsInput input)
    {
        if(NetworkManager.Instance.IsServer())
        {
            // Anchoring
            if (input.RightTrigger >= 0.9f && input.LeftTrigger >= 0.9f)
            {
                // Anchoring is checked before weighing, so in the same call the spin count can
                // release the anchor again.
                IsAnchored = true;
                boat.state.IsAnchored = true;
            }

            //  Weighing is done by turning the right stick around in a circle
            stickInput = input.RightController;
            HandleInputs();
        }
    }

    private void HandleInputs()
    {
        // User input conditioning
        currQuadrant = DetermineQuadrant(stickInput.x, stickInput.y);

        if(currQuadrant != QuadrantType.center) // If not in the center
        {
            // One clockwise quadrant counts a step; for example, bottomLeft (3) to topLeft (0)
            // matches because (3 + 1) % 4 is 0.
            if((int)currQuadrant == ((int)lastQuadrant + 1) % 4) // In next quadrant.
            {
                spinCount++;
                if (spinCount >= rollUpLimit)
                {
                    IsAnchored = false;
                    boat.state.IsAnchored = false;
                }
            }
            else if (currQuadrant != lastQuadrant) // In a different quadrant.
            {
                // A jump across or a counterclockwise step restarts the count; staying in the same
                // quadrant keeps it.
                spinCount = 0;
            }

            lastQuadrant = currQuadrant;
        }
        else
        {
            // Returning the stick to the center also restarts the count, but lastQuadrant keeps
            // the quadrant last seen.
            spinCount = 0;
        }
    }

    QuadrantType DetermineQuadrant(float x, float y)
    {
        // A threshold of zero splits the stick along its axes: x of exactly 0 counts as left and y
        // of exactly 0 counts as top.
        float threshold = 0f;
        Vector2 stick = new Vector2(x, y);

        // 4 quadrants and center
        if (stick.magnitude < 0.5f)
        {
            return QuadrantType.center;
        }
        else if (x <= -threshold && y >= threshold)
        {
            return QuadrantType.topLeft;
        }
        else if (x > threshold && y >= threshold)
        {
            return QuadrantType.topRight;
        }
        else if (x > threshold && y < -threshold)
        {
            return QuadrantType.bottomRight;
        }
        else if (x <= -threshold && y < -threshold)
        {
            return QuadrantType.bottomLeft;
        }

        throw new System.Exception("QuadrantType not handled.");
    }
}
