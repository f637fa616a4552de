/*
 * Moves a platform back and forth between x = -8 and 8. It drops to a quarter of its speed during
 * slow motion and is destroyed once it sits 12 units below the player.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public float movementSpeed;
    public bool isStatic;
    public bool randomStartPosition = true;
    public bool isBreakable;

    bool moveToLeft = false;

    float initialSpeed;

    void Start()
    {
        // Range(0, 100) returns 0 to 99, so about 29 in 100 platforms start moving left.
        if (Random.Range(0, 100) > 70)
            moveToLeft = true;

        if (randomStartPosition)
        transform.position += new Vector3(Random.Range(-8f, 8f), 0, 0);

        // Saves the base speed for slow-motion scaling. It includes Level's height bonus, because
        // Level changes the speed right after Instantiate, before Start runs.
        initialSpeed = movementSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isStatic) {

            if (Player.isSlowMo) {
                movementSpeed = initialSpeed / 4;
            } else {
                movementSpeed = initialSpeed;
            }

        if (moveToLeft) {
            // The platform can overshoot -8 or 8 by one frame's step before it turns around.
            if (transform.position.x >= -8) {
            transform.position -= new Vector3(Time.deltaTime * movementSpeed, 0, 0);
            } else {
                moveToLeft = !moveToLeft;
            }
        } else {
            if (transform.position.x <= 8)
            transform.position += new Vector3(Time.deltaTime * movementSpeed, 0, 0);
            else {
                moveToLeft = !moveToLeft;
            }
        }

        }

        if (transform.position.y + 12 < GameObject.FindGameObjectWithTag("Player").transform.position.y) {
            Destroy(gameObject);
        }
    }
}
