/*
 * Drives the player. It jumps on landing, steers, keeps score as rows of 6 units climbed, runs the
 * timed power-up states shared as statics with PowerUp and Platform, moves the camera and ends the
 * game after a fall. Update does nothing while UI shows the menu or the end screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public float speed = 6f;
    public float jumpSpeed = 8f;
    public float gravity = 20f;
    bool hasJumped = false;

    /// <summary>
    /// These are static so PowerUp can set them and UI.Retry can clear them. Each timer counts down
    /// at twice real time, so a value of 3 lasts about 1.5 seconds.
    /// </summary>
    public static bool isSlowMo;
    public static float slowMoTimer;

    public static bool isPowerJump;
    public static float powerJumpTimer;

    public static bool isBig;
    public static float bigTimer;

    private Vector3 moveDirection = Vector3.zero;

    public static int Score;

    float initialJumpSpeed;

    void Start()
    {
        initialJumpSpeed = jumpSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (UI.inMenu) {
            return;
        }

        if (UI.gameOver) {
            return;
        }

        CharacterController controller = GetComponent<CharacterController>();

        // Score is the highest row reached and never goes down. At y = 20, 20/6 truncates to 3.
        if ((int)(transform.position.y / 6) >= 0) {
            if ((int)(transform.position.y / 6) >= Score) {
                Score = (int)(transform.position.y / 6);
            }
        }

        GameObject.Find("ScoreBox").transform.Find("Score").GetComponent<Text>().text = Score + "";

        if (!isPowerJump) {
        if (controller.isGrounded) {
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, 0);
            moveDirection = transform.TransformDirection(moveDirection);
            moveDirection *= speed;

            // Jumps once per grounded stretch. hasJumped resets on the first frame in the air.
            if (!hasJumped) {
            moveDirection.y = jumpSpeed;
            hasJumped = true;
            }
        }
        else
        {

            // Steering in the air moves the transform directly at 1.75 times speed, bypassing
            // moveDirection.
            transform.position += new Vector3(Input.GetAxis("Horizontal") * Time.deltaTime * 1.75f * speed, 0, 0);
            hasJumped = false;
        }

        moveDirection.y -= gravity * Time.deltaTime;
        } else {
            // A power jump ignores steering and gravity and rises at 2.5 times jumpSpeed.
            moveDirection.y = jumpSpeed * 2.5f;
        }

        controller.Move(moveDirection * Time.deltaTime);

        if (isSlowMo) {
            if (slowMoTimer < 0) {
                isSlowMo = false;
            } else {
                slowMoTimer -= Time.deltaTime * 2;
            }
        }

        if (isPowerJump) {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.65f, 2f, 1), Time.deltaTime * 14);

            if (powerJumpTimer < 0) {
                isPowerJump = false;
                // Leaves a half-strength upward velocity when the power jump ends.
                moveDirection.y = jumpSpeed * .5f;
            } else {
                powerJumpTimer -= Time.deltaTime * 2;
            }
        }

        if (isBig) {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(2.5f, 2.5f, 2.5f), Time.deltaTime * 14);
            jumpSpeed = initialJumpSpeed * 1.5f;
            if (bigTimer < 0) {
                isBig = false;
                jumpSpeed = initialJumpSpeed;
            } else {
                bigTimer -= Time.deltaTime * 2;
            }
        } else {
                transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1, 1, 1), Time.deltaTime * 10);
        }

        // The camera follows only while the player is above the best row's height.
        if (transform.position.y > Score * 6) {
            Camera.main.transform.position = new Vector3(0, transform.position.y, -10);
        }

        // The game ends after falling more than 12 units, two rows, below the best row. The Score
        // > 0 check keeps this from firing before the first row is reached.
        if (transform.position.y < Score * 6 - 12 && Score > 0) {
            UI.gameOver = true;
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Touching a breakable platform destroys it at once.
        if (hit.gameObject.GetComponent<Platform>())
        if (hit.gameObject.GetComponent<Platform>().isBreakable) {
            Destroy(hit.gameObject);
        }
    }
}
