/*
 * Watches player input for two ten-step cheat sequences and raises a UnityEvent when either one is
 * finished. Each frame, Update asks GetCurrentInput for at most one token: a stick or arrow push
 * becomes a direction, and a key or pad button becomes a letter. Update then checks that token
 * against both arrays at one shared index. A correct token moves the index forward and restarts
 * the timer, while a wrong token or a pause longer than timeBetweenInputs sends the index back to
 * zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class KonamiCodeController : MonoBehaviour
{
    private readonly string[] konamiSequence =
    {
        "Up", "Up", "Down", "Down", "Left", "Right", "Left", "Right", "B", "A"
    };

    private readonly string[] huoquanjiaSequence =
    {
        "H", "U", "O", "Q", "U", "A", "N", "J", "I", "A"
    };
    
    /// <summary>
    /// Indexes both arrays at once. Both have ten entries and each completion resets the index, so
    /// lookups stay within 0 to 9.
    /// </summary>
    private int sequenceIndex = 0;
    /// <summary>
    /// Records which sequence the last correct input matched; it matters only where both arrays
    /// expect the same token.
    /// </summary>
    private bool lastWasKonami;
    
    [Tooltip("Time in seconds between inputs before the sequence resets.")]
    public float timeBetweenInputs = 2.0f;
    private float lastInputTime;

    public UnityEvent onKonamiCodeSuccess;
    public UnityEvent onHuoQuanJiaCodeSuccess;
    
    /// <summary>
    /// Latch that lets a held stick or arrow report its direction once, until both axes return near
    /// centre.
    /// </summary>
    private bool isAxisInUse = false;

    void Start()
    {
        lastInputTime = Time.time;
    }

    void Update()
    {
        // Checked only mid-sequence, so idle time at index 0 never causes a reset.
        if (Time.time > lastInputTime + timeBetweenInputs && sequenceIndex > 0)
        {
            Debug.Log("Time limit exceeded, sequence reset.");
            ResetSequence();
        }
        
        string currentInput = GetCurrentInput();

        if (currentInput != null)
        {
            // Where both expect the same input at this index (the final "A"), the sequence that
            // matched the previous input goes on.
            if (currentInput == huoquanjiaSequence[sequenceIndex] && !(lastWasKonami && currentInput == konamiSequence[sequenceIndex]))
            {
                lastWasKonami = false;
                Debug.Log("huoquanjia Correct Input: " + currentInput);
                lastInputTime = Time.time;
                sequenceIndex++;

                if (sequenceIndex == huoquanjiaSequence.Length)
                {
                    Debug.Log("huoquanjia Code Entered Successfully!");
                    onHuoQuanJiaCodeSuccess?.Invoke();
                    ResetSequence();
                }
            }
            else if (currentInput == konamiSequence[sequenceIndex])
            {
                lastWasKonami = true;
                Debug.Log("Correct Input: " + currentInput);
                lastInputTime = Time.time;
                sequenceIndex++;

                if (sequenceIndex == konamiSequence.Length)
                {
                    Debug.Log("Konami Code Entered Successfully!");
                    onKonamiCodeSuccess?.Invoke();
                    ResetSequence();
                }
            }
            else
            {
                // An "Up" that breaks the sequence counts as a fresh first Konami input. For
                // example, Up, Up, Up, Up, Down, Down reaches index 4: the third Up drops the
                // index back to 1 and the fourth takes it to 2.
                if (currentInput == konamiSequence[0])
                {
                    Debug.Log("Wrong input, but it's the start of the sequence. Restarting.");
                    sequenceIndex = 1;
                    lastInputTime = Time.time;
                }
                else
                {
                    Debug.Log("Wrong Input: " + currentInput + ". Expected: " + konamiSequence[sequenceIndex] + ". Sequence reset.");
                    ResetSequence();
                }
            }
        }
    }
    
    string GetCurrentInput()
    {
        string result = null;

        float verticalAxis = Input.GetAxisRaw("Vertical");
        float horizontalAxis = Input.GetAxisRaw("Horizontal");

        if (!isAxisInUse)
        {
            // Vertical is tested first, so a diagonal push reads as Up or Down. A direction fires
            // past 0.5 but the latch only re-arms below 0.1, so wobble between the two values does
            // not repeat it.
            if (verticalAxis > 0.5f) result = "Up";
            else if (verticalAxis < -0.5f) result = "Down";
            else if (horizontalAxis > 0.5f) result = "Right";
            else if (horizontalAxis < -0.5f) result = "Left";
            
            if (result != null)
            {
                isAxisInUse = true;
            }
        }
        
        if (Mathf.Abs(verticalAxis) < 0.1f && Mathf.Abs(horizontalAxis) < 0.1f)
        {
            isAxisInUse = false;
        }

        // A button or key pressed this frame is returned in place of any direction found above, so
        // only one token comes back per frame.
        if (Input.GetKeyDown(KeyCode.JoystickButton1)) return "B";
        if (Input.GetKeyDown(KeyCode.JoystickButton0)) return "A";

        if (Input.GetKeyDown(KeyCode.A)) return "A";
        if (Input.GetKeyDown(KeyCode.H)) return "H";
        if (Input.GetKeyDown(KeyCode.U)) return "U";
        if (Input.GetKeyDown(KeyCode.O)) return "O";
        if (Input.GetKeyDown(KeyCode.Q)) return "Q";
        if (Input.GetKeyDown(KeyCode.U)) return "U";
        if (Input.GetKeyDown(KeyCode.N)) return "N";
        if (Input.GetKeyDown(KeyCode.J)) return "J";
        if (Input.GetKeyDown(KeyCode.I)) return "I";

        return result;
    }

    /// <summary>
    /// Leaves lastWasKonami and lastInputTime unchanged.
    /// </summary>
    void ResetSequence()
    {
        sequenceIndex = 0;
    }
}
