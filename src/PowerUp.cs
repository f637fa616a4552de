/*
 * When the player touches it, grants each timed effect that has a positive duration, then removes
 * itself. It also removes itself once it is 12 units below the player.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    public float SlowMotionTime;
    public float PowerJumpTime;
    public float BigTime;
    void Update()
    {
        if (transform.position.y + 12 < GameObject.FindGameObjectWithTag("Player").transform.position.y) {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider col) {
        if (col.gameObject.tag == "Player") {
            // One pickup can set several effects. A new pickup replaces the timer instead of
            // adding to it.
            if (SlowMotionTime > 0) {
                Player.isSlowMo = true;
                Player.slowMoTimer = SlowMotionTime;
            }

            if (PowerJumpTime > 0) {
                Player.isPowerJump = true;
                Player.powerJumpTimer = PowerJumpTime;
            }

            if (BigTime > 0) {
                Player.isBig = true;
                Player.bigTimer = BigTime;
            }

            Destroy(gameObject);
        }
    }
}
