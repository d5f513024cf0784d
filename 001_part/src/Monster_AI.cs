/*
 * Runs a monster that attacks in one of two modes, checked every frame in Update. With throwing at
 * 1 and the player's scrollOn at 1, a countdown alternates between throwing a soccer ball toward
 * the avatar and spawning a line of moles from a triPatterns entry. A second timer drops single
 * moles at random spots. When attackMode is 1, a boss cycle runs instead: the monster shuffles
 * left, jumps repeatedly while dropping moles, then shuffles right and starts again.
 */
using UnityEngine;

[System.Serializable]
public class Monster_AI : MonoBehaviour
{
    /// <summary>
    /// Counted down in whole steps by the boss battle. A jump happens only when it equals exactly
    /// 0.
    /// </summary>
    private int jumpTimer = 150;
    private int jumpCount = 0;
    public float monsterSpeed = 2f;

    public GameObject moleClone;
    public GameObject moley;

    public GameObject player;
    public PlayerControllerNew playerController;
    public GameObject jumpPoof;  // particleSystem

    public GameObject stepSmoke;  // particles

    /// <summary>
    /// 0 selects the throwing attacks and 1 selects the boss battle.
    /// </summary>
    public int attackMode = 0;

    // for specials Throw
    public int randomMoleTimer = 0;
    public int throwing;
    public int throwingMode = 0;
    public float throwTimer = 10f;
    public int throwCount = 0;
    public GameObject soccerBall;
    public GameObject soccerBallClone;
    public int flurryAmt = 3;

    // for line attack
    public int i = 0;
    public int pattern = 0;
    public triPatterns[] triPatternsHolder;

    public virtual void Start()
    {
        // Start requires a child named monster_poof, an object named Avatar and a
        // PlayerControllerNew component on that object.
        jumpPoof = transform.Find("monster_poof").gameObject;
        player = GameObject.Find("Avatar");
        playerController = (PlayerControllerNew)player.GetComponent("PlayerControllerNew");
    }

    public virtual void randomMole()
    {
        moley = (GameObject)Instantiate(
            moleClone,
            new Vector3(
                Random.Range(-3f, 3f),
                0,
                Random.Range(15f, 20f)),
            transform.rotation);

        // After the int truncation in Update, this drops by one per frame while 10 * deltaTime is
        // under 1. So 180 lasts roughly 180 frames, not a fixed time.
        randomMoleTimer = 180;
    }

    public virtual void Update()
    {
        if (throwing == 1 && playerController.scrollOn == 1)
        {
            // Drops 10 per second, so the reset value of 50 gives about 5 seconds between attacks.
            throwTimer -= 10 * Time.deltaTime;
            randomMoleTimer = (int)(randomMoleTimer - 10 * Time.deltaTime);

            // soccerBall throw to avatar
            if (throwTimer <= 0 && attackMode == 0 && throwingMode == 0)
            {
                // animation
                animation.CrossFade("ThrowRight");

                throwCount++;
                throwTimer = 50;
                // throwingMode alternates the attacks: 0 throws a ball and switches to 1, and 1
                // spawns the mole line and switches back to 0.
                throwingMode = 1;

                // Spawns the ball 2 units above and 0.5 units behind the monster on z. The launch
                // velocity is local (±1.5, 3, 25) turned into world space, and the ball is
                // destroyed after 5 seconds.
                soccerBall = (GameObject)Instantiate(
                    soccerBallClone,
                    new Vector3(
                        transform.position.x,
                        transform.position.y + 2,
                        transform.position.z - 0.5f),
                    transform.rotation);

                ((Rigidbody)soccerBall.GetComponent("Rigidbody")).velocity =
                    transform.TransformDirection(
                        Vector3.forward * 25 +
                        Vector3.up * 3 +
                        Vector3.right * Random.Range(-1.5f, 1.5f)
                    );

                Destroy(soccerBall, 5);
            }

            // moleClones line attack
            if (throwTimer <= 0 && attackMode == 0 && throwingMode == 1)
            {
                animation.CrossFade("JumpLeft");

                throwCount++;
                throwTimer = 50;
                throwingMode = 0;
                // Random.Range with ints excludes the maximum, so this gives 0 or 1.
                // triPatternsHolder needs at least two entries, each with at least flurryAmt
                // positions.
                pattern = Random.Range(0, 2);

                for (i = 0; i < flurryAmt; i++)
                {
                    moley = (GameObject)Instantiate(
                        moleClone,
                        new Vector3(
                            triPatternsHolder[pattern].xyzPos[i].x,
                            triPatternsHolder[pattern].xyzPos[i].y,
                            triPatternsHolder[pattern].xyzPos[i].z),
                        transform.rotation);
                }
            }
            // moleClone drop at a random position
            if (randomMoleTimer <= 0) randomMole();
        }

        // BOSS BATTLE
        if (attackMode == 1)
        {
            // The int truncation makes this drop by one per frame while deltaTime is under 1, so
            // 200 means about 200 frames.
            jumpTimer = (int)(jumpTimer - 1 * Time.deltaTime);

            // Shuffles left until x reaches -3.5. There, each time jumpTimer is exactly 0, the
            // monster jumps, plays the poof and drops a mole within x -4..4.
            if (!(transform.position.x <= -3.5f) && jumpCount == 0)
            {
                Vector3 pos = transform.position;
                pos.x = transform.position.x - (monsterSpeed * Time.deltaTime);
                transform.position = pos;
                animation.CrossFade("ShuffleRight");
            }
            else if (!(transform.position.x > -3.5f) && jumpTimer == 0)
            {
                animation.CrossFade("JumpLeft");
                jumpTimer = 200;
                jumpCount++;
                jumpPoof.particleSystem.Play();

                moley = (GameObject)Instantiate(
                    moleClone,
                    new Vector3(
                        Random.Range(-4f, 4f),
                        transform.position.y - 1,
                        transform.position.z - 3),
                    transform.rotation);
            }
            else
            {
                // After more than three jumps, the monster shuffles toward +x. On reaching 3.5,
                // jumpCount resets to 0, which starts the leftward shuffle again.
                if (jumpCount > 3) if (!(transform.position.x > 3.5f)) { Vector3 pos = transform.position; pos.x = transform.position.x + (monsterSpeed * Time.deltaTime); transform.position = pos; animation.CrossFade("ShuffleLeft"); return; }
                if (jumpCount > 3) if (!(transform.position.x < 3.5f)) { jumpCount = 0; return; }

                if (jumpCount == 0) if (!(transform.position.x < 3.5f))
                    {
                        animation.CrossFade("JumpRight");
                        jumpTimer = 200;
                        jumpCount++;
                    }
            }
        }
    }
}
