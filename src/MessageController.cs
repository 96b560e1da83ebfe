/*
 * Turns two-press D-pad sequences into one of sixteen quick-chat messages. ApplyInput takes the
 * first direction as a row, waits until every direction is released, and then takes the second
 * direction as the column. The message index is FirstInput * 4 + SecondInput. Update counts down a
 * two-second window after the first press and drops a half-finished sequence when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageController : MonoBehaviour
{
    /// <summary>
    /// A value of -1 means no sequence has started; values 0 to 3 stand for up, right, down and
    /// left.
    /// </summary>
    int FirstInput = -1;
    float FirstInputTime;
    bool ReadyForSecondInput = false;
    /// <summary>
    /// Set after a message is sent; it stays true until every D-pad direction has been released.
    /// </summary>
    bool HeldAfterMessage = false;

    public void ApplyInput(IPlayerCommandsInput input)
    {
        // The press that sent a message must be let go before a new sequence starts.
        if (HeldAfterMessage)
        {
            HeldAfterMessage = input.DPadUp || input.DPadRight || input.DPadDown || input.DPadLeft;
            return;
        }

        //Get first input
        if (FirstInput == -1)
        {
            // The checks run in order, so if several directions are held the last matching one
            // wins; left overrides down, which overrides right, which overrides up.
            if (input.DPadUp)
            {
                FirstInput = 0;
                FirstInputTime = 2;
            }
            if (input.DPadRight)
            {
                FirstInput = 1;
                FirstInputTime = 2;
            }
            if (input.DPadDown)
            {
                FirstInput = 2;
                FirstInputTime = 2;
            }
            if (input.DPadLeft)
            {
                FirstInput = 3;
                FirstInputTime = 2;
            }
        }
        else
        {
            //set Ready if no up, right, down, left is pressed
            if (FirstInput != -1 && !input.DPadUp && !input.DPadLeft && !input.DPadRight && !input.DPadDown)
            {
                ReadyForSecondInput = true;
            }

            //Check for second input
            if (ReadyForSecondInput)
            {
                // Uses the same priority as the first press, so left wins when several directions
                // are held.
                int SecondInput = input.DPadUp ? 0 : -1;
                SecondInput = input.DPadRight ? 1 : SecondInput;
                SecondInput = input.DPadDown ? 2 : SecondInput;
                SecondInput = input.DPadLeft ? 3 : SecondInput;


                if (SecondInput != -1)
                {
                    //server function to calculate resulting event
                    MessageSystem.DisplayQuickChatMessage(PlayerPrefs.GetString("username"), FirstInput * 4 + SecondInput);
                    FirstInput = -1;
                    ReadyForSecondInput = false;
                    HeldAfterMessage = true;
                }

            }


        }

    }
    private void Update()
    {
        // Time keeps counting down after a reset, so FirstInputTime only matters for the two
        // seconds after a first press sets it to 2.
        FirstInputTime -= Time.deltaTime;
        if (FirstInputTime < 0)
        {
            FirstInput = -1;
            ReadyForSecondInput = false;
        }
    }

}
