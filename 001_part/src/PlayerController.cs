/*
 * Drives a kickable ball from keys and swipes. Start finds the SoccerPlayer transform and a
 * SwipeDetector on the same object, and records the ball's start position. In Update, holding up
 * or down charges the kick power and loft. Swipes and the w, a, d, q and e keys call kick, or for
 * a and d rotate the player when kickMode is 1. Update also resets the ball when out of bounds and
 * shows score messages. OnGUI draws the message and two bars sized by the current forces.
 */
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour
{
    public Transform player;
    public float startTime;
    public int countDownSeconds = 10;
    public object restSeconds;
    private Vector3 speed = new Vector3(-3, 0, 0);
    public int kickForce = 100;
    public float loftForce = 1.5f;
    public float bruteForce = 1.5f;
    public float forceRate = 11.0f;
    public int kickDistance = 20;
    public int distance;
    public Vector3 startPos;
    /// <summary>
    /// Integer flags set to 1 to request an action. Update handles each one and clears it.
    /// </summary>
    public int outofbounds, scored, blocked;
    public string message = string.Empty;
    public int powerDone, loftDone;

    public Texture strengthBar, loftBar;

    public string pressedKey;
    public object kickMode;

    public SwipeDetector other;

    public virtual void Awake() => startTime = Time.time;

    public virtual void Start()
    {
        player = GameObject.Find("SoccerPlayer").transform;
        other = (SwipeDetector)gameObject.GetComponent("SwipeDetector");
        startPos = transform.position;
    }

    public virtual void kick(string key)
    {
        // The distance is truncated to an int, so 19.9 becomes 19 and still kicks when
        // kickDistance is 20.
        distance = (int)Vector3.Distance(player.position, transform.position);
        // An unmatched key leaves this at zero, so the force added is zero.
        Vector3 targetVel = default;

        if (key == "e")
            targetVel = player.TransformDirection(Vector3.forward * bruteForce + Vector3.right * loftForce); // forward right
        else if (key == "d")
            targetVel = player.TransformDirection(Vector3.right * bruteForce); // right
        else if (key == "w")
            targetVel = player.TransformDirection(Vector3.forward * bruteForce + Vector3.up * loftForce); // forward
        else if (key == "q")
            targetVel = player.TransformDirection(Vector3.forward * bruteForce + Vector3.left * loftForce); // forward left
        else if (key == "a")
            targetVel = player.TransformDirection(Vector3.left * bruteForce); // left

        // For "w" with both forces at 1.5, the force is the local vector (0, 1.5, 1.5) × 100, a
        // push of about 212 in the player's facing frame.
        if (distance < kickDistance)
            rigidbody.AddForce(targetVel * kickForce);
        else
            Debug.Log("Distance" + distance);

        // Resets both charges to 1 and clears the direction, so a swipe triggers only one kick.
        bruteForce = 1;
        loftForce = 1;
        loftDone = 0;
        powerDone = 0;
        other.direction = 0;
    }

    public virtual void rotateAround(string key)
    {
        if (key == "a") player.Rotate(0, -10, 0);
        if (key == "d") player.Rotate(0, 10, 0);
        Debug.Log("I'm being called!");
    }

    public virtual void OnGUI()
    {
        float guiTime = Time.time - startTime;
        restSeconds = countDownSeconds - guiTime;

        // True only in the short window just after the countdown passes zero, about one frame
        // long.
        if ((float)restSeconds <= 0 && (float)restSeconds + Time.deltaTime > 0)
            Debug.Log("Time is over!");

        GUI.TextArea(new Rect(Screen.width - 310, Screen.height * .01f, 300, 50), message);
        GUI.BeginGroup(new Rect(Screen.width * .75f, Screen.height * .8f, 300, 300));
        GUI.TextArea(new Rect(0, 0, 80, 22), "Kick Power");
        GUI.TextArea(new Rect(0, 25, 80, 22), "Loft / Angle");
        // Bar width is 20 px per unit of force, so 1 draws 20 px and 4 draws 80 px.
        GUI.DrawTexture(new Rect(100, 0, 20 * bruteForce, 20), strengthBar);
        GUI.DrawTexture(new Rect(100, 25, 20 * loftForce, 20), loftBar);
        GUI.EndGroup();
    }

    public virtual void Update()
    {
        // The forces of 4 are set after the kick, so they apply to the next kick, not this one.
        if (other.direction == 1) { message = "Swiped!"; kick("w"); loftForce = 4f; bruteForce = 4f; }
        if (other.direction == 2) { message = "Side Swiped!"; kick("a"); loftForce = 4f; bruteForce = 4f; }
        // Holding up adds 11 power per second until its release sets powerDone. Holding down
        // raises loft with no such latch.
        if (Input.GetKey("up") && powerDone == 0) bruteForce += forceRate * Time.deltaTime;
        if (Input.GetKey("down")) loftForce += forceRate * Time.deltaTime;
        if (Input.GetKeyUp("up") && powerDone == 0) powerDone = 1;

        if (Input.GetKeyUp("w")) kick("w");

        if (Input.GetKeyDown("a"))
        {
            Debug.Log("Value of KickMode: " + kickMode);
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(kickMode, 1)) rotateAround("a"); else kick("a");
        }

        if (Input.GetKeyDown("d"))
        {
            Debug.Log("Value of KickMode: " + kickMode);
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(kickMode, 1)) rotateAround("d"); else kick("d");
        }

        if (Input.GetKeyDown("q")) kick("q");
        if (Input.GetKeyDown("e")) kick("e");

        // Zeroing both velocities stops the ball from carrying its old motion after the reset.
        if (outofbounds == 1)
        {
            transform.position = startPos;
            rigidbody.velocity = new Vector3(0, 0, 0);
            rigidbody.angularVelocity = Vector3.zero;
            outofbounds = 0;
        }

        // If both flags are set, scored runs first and clears blocked, so the goal message wins.
        if (scored == 1) { message = "You scored a GOAL!"; blocked = 0; scored = 0; }
        if (blocked == 1) { message = "Your ball was blocked!"; scored = 0; blocked = 0; }
    }

    public virtual void FixedUpdate()
    {
    }
}
