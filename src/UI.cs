/*
 * Switches between the menu, the in-game score and the end screen based on two static flags.
 * Player also reads these flags to pause itself, and the Play, Retry and Exit button handlers
 * change them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI : MonoBehaviour
{
    public static bool inMenu = true;
    public static bool gameOver = false;

    public GameObject ScoreObject;
    public GameObject ScoreBoxObject;
    public GameObject PlayObject;
    public GameObject ExitObject;
    public GameObject EndGameBoxObject;
    public GameObject RetryObject;
    
    void Update()
    {
        if (inMenu) {
            PlayObject.SetActive(true);
            ExitObject.SetActive(true);

            ScoreObject.SetActive(false);
            ScoreBoxObject.SetActive(false);
            EndGameBoxObject.SetActive(false);
            RetryObject.SetActive(false);

        } else {
            if (!gameOver) {
                ScoreObject.SetActive(true);
                ScoreBoxObject.SetActive(true);
                PlayObject.SetActive(false);
                ExitObject.SetActive(false);
            } else {
                ScoreObject.SetActive(false);
                ScoreBoxObject.SetActive(false);
                EndGameBoxObject.SetActive(true);
                RetryObject.SetActive(true);
                // Rewritten every frame during game over. It shows Player.Score as it stood when
                // play stopped.
                GameObject.Find("EndGameBox").transform.Find("Score").GetComponent<Text>().text = "Score: " + Player.Score;
            }
        }
    }

    public void Play() {
        inMenu = false;
    }

    /// <summary>
    /// Static fields survive a scene reload, so the flags and score are reset by hand before the
    /// active scene reloads. The timers need no reset because any pickup overwrites them.
    /// </summary>
    public void Retry() {
        inMenu = true;
        gameOver = false;
        Player.Score = 0;
        Player.isSlowMo = false;
        Player.isPowerJump = false;
        Player.isBig = false;

        SceneManager.LoadScene(SceneManager.GetActiveScene ().buildIndex);
        
    }

    public void Exit() {
        Application.Quit();
    }
}
