/*
 * Fires broadside volleys from either side of the boat. On the server, ApplyInput maps the west
 * and east buttons to the two sides. FixedUpdate fires a side when its button is released: after a
 * short hold if the cooldown has passed, or after a long hold if the other button is up. Holding
 * both sides past the charge threshold at once blocks both releases. FireVolley spawns
 * CannonsPerSide networked balls in a row and pushes the boat the other way.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonVolleyController : MonoBehaviour
{
    public Transform LeftCannonVolley;
    public Transform RightCannonVolley;
    public GameObject Cannonball;
    public int CannonsPerSide;
    public float CannonZDistance;
    public float BulletForce;
    public float Cooldown;

    private GameObject parentBoat;

    /// <summary>
    /// Start sets both to Cooldown, so the first short press can fire at once.
    /// </summary>
    private float cooldownTimerLeft;
    private float cooldownTimerRight;

    private float chargeTimeLeft = 0;
    private float chargeTimeRight = 0;

    private bool fireLeft = false;
    private bool fireRight = false;

    private bool wasPressedLeft = false;
    private bool wasPressedRight = false;

    /// <summary>
    /// Set when both sides are charged together, cleared on that side's release.
    /// </summary>
    private bool frontShotBlockLeft = false;
    private bool frontShotBlockRight = false;
    
    private bool isController;

    void Start()
    {
        parentBoat = transform.parent.parent.gameObject;

        cooldownTimerLeft = cooldownTimerRight = Cooldown;
    }

    public void ApplyInput(IPlayerCommandsInput input, bool isController)
    {
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            fireLeft = input.ButtonWest;
            fireRight = input.ButtonEast;
        }

        this.isController = isController;
    }

    public void FixedUpdate()
    {
		cooldownTimerLeft += Time.deltaTime;
		cooldownTimerRight += Time.deltaTime;

		if(chargeTimeLeft >= Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD && chargeTimeRight >= Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD)
		{
			frontShotBlockLeft = true;
			frontShotBlockRight = true;
		}

		if(wasPressedLeft == true && fireLeft == false)
		{
			// && binds before ||: a short hold needs the cooldown, while a long hold skips it but
			// needs the other button up and no block.
			if(cooldownTimerLeft > Cooldown && chargeTimeLeft < Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD ||
			   chargeTimeLeft >= Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD && fireRight == false && frontShotBlockLeft == false)
			{
				FireVolley(LeftCannonVolley, -1);
				cooldownTimerLeft = 0;
			}
			// Charge and block are cleared on every release, fired or not.
			chargeTimeLeft = 0f;
			frontShotBlockLeft = false;
		}

		if (wasPressedRight == true && fireRight == false)
		{
			if (cooldownTimerRight > Cooldown && chargeTimeRight < Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD ||
			   chargeTimeRight >= Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD && fireLeft == false && frontShotBlockRight == false)
			{
				FireVolley(RightCannonVolley, 1);
				cooldownTimerRight = 0;
			}
			chargeTimeRight = 0f;
			frontShotBlockRight = false;
		}

		// Saved after the release checks so the next tick can see the falling edge.
		wasPressedLeft = fireLeft;
		wasPressedRight = fireRight;

		if (fireLeft == true)
			chargeTimeLeft += Time.deltaTime;
		if (fireRight == true)
			chargeTimeRight += Time.deltaTime;
    }

    private void HandleUIMarkerReset(GameObject marker, float timer)
    {

    }

    private void FireVolley(Transform cannons, int side)
    {
        for (var i = 0; i < CannonsPerSide; i++)
        {
            // Each ball sits CannonZDistance further forward per index, pushed outward by 0.55
            // ball widths; side -1 is left, 1 right.
            var ball = (GameObject)BoltNetwork.Instantiate(BoltPrefabs.CannonballVolley,
                cannons.position + parentBoat.transform.forward * CannonZDistance * i + parentBoat.transform.right * Cannonball.transform.lossyScale.x * 0.55f * side,    
                parentBoat.transform.rotation * Quaternion.Euler(0, 90, 0));
            ball.GetComponent<CannonBall>().Scale = ball.transform.localScale.x;
            // Thrown along the volley transform's forward, not the ball's own rotation.
            ball.GetComponent<Rigidbody>().AddForce(cannons.forward * BulletForce);
            ball.name = "Cannonball_" + i;
            // Only the first ball carries the owner boat id and the salvo flag.
            if (i == 0)
            {
                ball.GetComponent<CannonBall>().state.boatId = -1;
                ball.GetComponent<CannonBall>().state.boatId = parentBoat.GetComponent<BoatController>().state.boatId;
                ball.GetComponent<CannonBall>().state.isSalve = true;
            }
            
            // Recoil is split per ball, so a whole volley pushes with BulletForce times boat mass
            // times 0.1 for any cannon count.
            parentBoat.GetComponent<Rigidbody>().AddForce(-cannons.forward * BulletForce * parentBoat.GetComponent<Rigidbody>().mass * 0.1f / CannonsPerSide);
        }
    }
}
