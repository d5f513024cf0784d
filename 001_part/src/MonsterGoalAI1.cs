/*
 * Drives a goalkeeper monster through integer state flags. Start records the start position, finds
 * the blocker, eye and camera objects, shakes the camera on landing and after one second sets
 * guard and moveRight. Once guard is 1, Update turns both eyes toward target every frame and
 * starts a GuardGoal pass whenever none is running. Each pass reads the flags in a fixed order,
 * moves the monster and the blocker, plays animations and sets the flags for the next pass. The
 * guarding field keeps passes from overlapping.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MonsterGoalAI1 : MonoBehaviour
{
    public GameObject mainCam;
    public GameObject blocker;
    public AudioClip landing, roar;
    /// <summary>
    /// While 1, celebrate plays the roar, then clears this. The idle branch of GuardGoal sets it
    /// back to 1, so the roar sounds once per win.
    /// </summary>
    public int roarCheck = 1;
    /// <summary>
    /// Each flag is 1 while its state is active and 0 otherwise. Several can be 1 at once, and
    /// GuardGoal then runs each matching branch in turn.
    /// </summary>
    public int idle, guard, moveLeft, moveRight, jumpLeft, jumpRight, blockLeft, blockMiddle, blockRight;
    /// <summary>
    /// Recorded in Start. The idle and blockMiddle branches snap the monster back to this position.
    /// </summary>
    public Vector3 startPos;
    public int lost, won, strength = 1;
    public Transform target;
    /// <summary>
    /// turnToPlayer stores a Quaternion and a float in these and casts them back when used.
    /// </summary>
    public object targetRotation, str;
    public GameObject rightEye, leftEye;
    public bool aiActive = true;
    /// <summary>
    /// True while a GuardGoal coroutine runs. Update sets it, and both the end of GuardGoal and
    /// OnDisable clear it.
    /// </summary>
    private bool guarding;

    /// <summary>
    /// Runs as a coroutine, so guard only becomes 1 after the one-second wait, and Update does
    /// nothing before then.
    /// </summary>
    public virtual IEnumerator Start()
    {
        startPos = transform.position;
        blocker = GameObject.Find("Block");
        rightEye = GameObject.Find("eyeRT");
        leftEye = GameObject.Find("eyeLF");

        mainCam = GameObject.Find("Camera");
        ((cameraShake)mainCam.GetComponent(typeof(cameraShake))).shake = 1;

        animation.Play("blockFront");
        audio.PlayOneShot(landing);

        yield return new WaitForSeconds(1);

        guard = 1;
        moveRight = 1;
    }

    public virtual void turnToPlayer(GameObject eye)
    {
        // The lerp factor is strength * deltaTime * 2. With strength 1 at 60 fps that is about
        // 0.033, so each frame the eye covers about 3% of its remaining angle and eases in.
        targetRotation = Quaternion.LookRotation(target.position - eye.transform.position);
        str = Mathf.Min(strength * Time.deltaTime * 2);
        eye.transform.rotation = Quaternion.Lerp(eye.transform.rotation, (Quaternion)targetRotation, Boo.Lang.Runtime.RuntimeServices.UnboxSingle(str));
    }

    /// <summary>
    /// Leaves guard, blockMiddle and roarCheck untouched, so Update keeps calling GuardGoal after a
    /// reset.
    /// </summary>
    public virtual void resetStates()
    {
        idle = 0;
        jumpRight = 0;
        jumpLeft = 0;
        moveRight = 0;
        moveLeft = 0;
        blockLeft = 0;
        blockRight = 0;
        lost = 0;
        won = 0;
    }

    public virtual void celebrate()
    {
        if (roarCheck == 1) audio.PlayOneShot(roar);
        roarCheck = 0;
    }

    /// <summary>
    /// Runs one pass through the branches. Because they are separate ifs, one pass can run several
    /// of them, except that moveLeft runs only when moveRight is not 1. Each yield pauses the whole
    /// pass.
    /// </summary>
    public virtual IEnumerator GuardGoal()
    {
        if (idle == 1)
        {
            lost = 0;
            won = 0;
            blockLeft = 0;
            blockRight = 0;
            blockMiddle = 0;
            roarCheck = 1;

            // Undoes any flip, centres the blocker, returns to startPos and loops idle. idle stays
            // 1, so this repeats on every pass until a block branch clears it.
            Vector3 scale = transform.localScale;
            scale.x = 0.65f;
            transform.localScale = scale;
            Vector3 blockPos = blocker.transform.position;
            blockPos.x = 0;
            blocker.transform.position = blockPos;
            transform.position = startPos;
            animation.wrapMode = WrapMode.Loop;
            animation.Play("idle");
        }

        // After the landing animation and a 2 second wait, the monster switches to patrolling
        // toward +x.
        if (jumpRight == 1)
        {
            jumpRight = 0;
            blockLeft = 0;
            animation.Play("blockRight");

            audio.PlayOneShot(landing);

            yield return new WaitForSeconds(2);

            moveRight = 1;
        }

        // Moves at 1 unit per second and turns at x >= 1 and x <= -1. The monster therefore
        // ping-pongs between about -1 and 1, overshooting by at most one frame's step.
        if (moveRight == 1)
        {
            blockLeft = 0;
            blockRight = 0;

            Vector3 pos = transform.position;
            pos.x = transform.position.x + (1 * Time.deltaTime);
            transform.position = pos;
            animation.Play("shuffleLeft");
            if (!(transform.position.x < 1)) { moveRight = 0; moveLeft = 1; }
        }
        else if (moveLeft == 1)
        {
            blockLeft = 0;
            blockRight = 0;

            Vector3 pos = transform.position;
            pos.x = transform.position.x - (1 * Time.deltaTime);
            transform.position = pos;
            animation.Play("shuffleRight");
            if (!(transform.position.x > -1)) { moveRight = 1; moveLeft = 0; }
        }

        // blockMiddle is not cleared here, so while it is 1 every pass recentres the monster and
        // then waits 1 second.
        if (blockMiddle == 1)
        {
            idle = 0;
            moveRight = 0;
            moveLeft = 0;

            Vector3 scale = transform.localScale;
            scale.x = 0.65f;
            transform.localScale = scale;
            Vector3 blockPos = blocker.transform.position;
            blockPos.x = 0;
            blocker.transform.position = blockPos;
            transform.position = startPos;
            animation.wrapMode = WrapMode.Once;
            animation.CrossFade("idle");

            yield return new WaitForSeconds(1);
        }

        // ClampForever keeps the current clip on its last frame while the wait of its length lets
        // it finish. Only then does blockLeft crossfade in. The following moveLeft pass clears
        // blockLeft.
        if (blockLeft == 1)
        {
            idle = 0;
            moveRight = 0;
            moveLeft = 0;

            animation.clip.wrapMode = WrapMode.ClampForever;
            yield return new WaitForSeconds(animation.clip.length);
            animation.CrossFade("blockLeft");

            Vector3 blockPos = blocker.transform.position;
            blockPos.x = 2;
            blocker.transform.position = blockPos;
            yield return new WaitForSeconds(1);
            moveLeft = 1;
        }

        // Mirrors blockLeft. The negative x scale flips the model, the blocker moves to -2 and
        // patrol toward +x resumes without a final wait.
        if (blockRight == 1)
        {
            idle = 0;
            moveRight = 0;
            moveLeft = 0;

            Vector3 scale = transform.localScale;
            scale.x = -0.65f;
            transform.localScale = scale;
            animation.clip.wrapMode = WrapMode.ClampForever;
            yield return new WaitForSeconds(animation.clip.length);
            animation.CrossFade("blockRight");

            Vector3 blockPos = blocker.transform.position;
            blockPos.x = -2;
            blocker.transform.position = blockPos;
            moveRight = 1;
        }

        // lost is cleared on a later pass by the idle branch that this sets.
        if (lost == 1)
        {
            blockLeft = 0;
            blockRight = 0;

            animation.clip.wrapMode = WrapMode.Loop;
            animation.CrossFade("loseInGame");

            yield return new WaitForSeconds(2);

            idle = 1;
        }

        // Stops the patrol, plays the win clip once and roars via celebrate, then goes idle. The
        // idle pass clears won and re-arms roarCheck.
        if (won == 1)
        {
            blockLeft = 0;
            blockRight = 0;
            moveLeft = 0;
            moveRight = 0;

            animation.clip.wrapMode = WrapMode.Once;
            animation.CrossFade("winInGame");

            celebrate();

            yield return new WaitForSeconds(2);
            idle = 1;
        }
        // Clearing this lets Update start the next pass on the following frame.
        guarding = false;
    }

    public virtual void StopAI()
    {
        this.resetStates();
        aiActive = false;
        // Set after resetStates, so the next GuardGoal pass returns the monster to its start pose.
        idle = 1;
    }

    // Deactivation ends the running GuardGoal, so the next one may start.
    public virtual void OnDisable() => guarding = false;

    public virtual void Update()
    {
        if (guard == 1)
        {
            turnToPlayer(leftEye);
            turnToPlayer(rightEye);
            // A new coroutine starts only once the last one has finished, so the waits in
            // GuardGoal never overlap.
            if (!guarding) { guarding = true; StartCoroutine_Auto(GuardGoal()); }
        }
    }
}
