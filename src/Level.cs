/*
 * Builds the climbing course. When the player comes near, this spawner places random platforms at
 * its own position and moves itself up. It may also add a power-up above a platform.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public GameObject[] platforms;
    public GameObject[] powerups;

    public int platformsGenerated = 0;

    public GameObject playerObject;
    void Update()
    {
        // Spawns two platforms per frame while the player is within 12 units. Each call lifts the
        // spawner 6 units, so it pulls ahead until the gap passes 12.
        if (Vector3.Distance(transform.position, playerObject.transform.position) < 12) {
            GeneratePlatform();
            GeneratePlatform();
        }
    }

    void GeneratePlatform() {
        GameObject platform = Instantiate(platforms[Random.Range(0, platforms.Length)], transform.position, platforms[Random.Range(0, platforms.Length)].transform.rotation);
        platform.transform.position = transform.position;
        // Later platforms move faster: the 11th one (count 10) gets 1.0 added to its speed.
        platform.GetComponent<Platform>().movementSpeed += platformsGenerated * 0.1f;

        if (!Player.isSlowMo && !Player.isPowerJump && !Player.isBig)
        if (Random.Range(0, 100) > 90) {
            GameObject powerUp = Instantiate(powerups[Random.Range(0, powerups.Length)], transform.position, powerups[Random.Range(0, powerups.Length)].transform.rotation);
            powerUp.transform.position = new Vector3(Random.Range(-5f, 5f), powerUp.transform.position.y + 3, 0);
        }

        transform.position += new Vector3(0, 6, 0);

        platformsGenerated += 1;
    }
}
