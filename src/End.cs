/*
 * Counts the final score and the high score up from zero on the end screen, reading both from
 * PlayerPrefs once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class End : MonoBehaviour
{
    public UnityEngine.UI.Text score;
    public UnityEngine.UI.Text highScoreToDisplay;

    float timer;
    float duration;
    float incrementalScore;
    float incrementalHighScore;
    int scoreToLerpTo;
    int highScore;

    void Start()
    {
        scoreToLerpTo = PlayerPrefs.GetInt("Score", 0);
        highScore = PlayerPrefs.GetInt("HighScore", 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Integer division picks the length, which is then held between 2 and 7 seconds: a score
        // of 45000 gives 4 seconds, and 5000 gives 2.
        duration = (scoreToLerpTo / 10000);
        if (duration <= 2)
        {
            duration = 2;

        }else if (duration >= 8)
        {
            duration = 7;

        }

        incrementalScore = Mathf.Lerp(0, scoreToLerpTo, timer / duration);
        incrementalHighScore = Mathf.Lerp(0, highScore, timer / duration);

        // Unscaled time keeps the count running even when timeScale is zero. Lerp clamps its
        // fraction, so past the duration both texts stay at their final values.
        timer += Time.unscaledDeltaTime;

        int scoreDisp = (int)incrementalScore;
        int highScoreDisp = (int)incrementalHighScore;

        score.text = scoreDisp.ToString();
        highScoreToDisplay.text = highScoreDisp.ToString();

    }
}
