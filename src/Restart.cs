using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
public class Restart : MonoBehaviour
{
    private GameObject tutorialController;
    public bool dontDoTutrialOnRestart;
    private bool toggle = true;

    void Start()
    {
        tutorialController = GameObject.Find("TutorialController");
    }

    /// <summary>
    /// LoadScene completes later, so the saved Score is cleared first; HighScore and the sound
    /// toggle are kept.
    /// </summary>
    public void SceneLoad()
    {
        tutorialController.GetComponent<TutorialController>().tutorialActive = false;
        tutorialController.GetComponent<TutorialController>().spawnFinalEnemy = false;
        tutorialController.GetComponent<TutorialController>().StopAllCoroutines();
        dontDoTutrialOnRestart = true;
        SceneManager.LoadScene("Scn_Arena+Pause");
        PlayerPrefs.SetInt("Score", 0);
    }
    public void SoundOnOff()
    {
        // A missing key reads as 0, so the first call turns sound on.
        if (PlayerPrefs.GetInt("toggle") == 1)
        {
            PlayerPrefs.SetInt("toggle", 0);            
        }
        else
        {          
            PlayerPrefs.SetInt("toggle", 1);
        }
        //if the toggle is on = 1 then the sound will be audible
        if (PlayerPrefs.GetInt("toggle") == 1)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }

    }

    //save score here, bcs its never diastroyed
    public void SaveScore()
    {
        // A tie also rewrites HighScore. Score is written either way.
        if (GameController.instance.PlayerScore >= PlayerPrefs.GetInt("HighScore", 0))
        {
            PlayerPrefs.SetInt("HighScore", GameController.instance.PlayerScore);
            PlayerPrefs.SetInt("Score", GameController.instance.PlayerScore);
        }
        else
        {
            PlayerPrefs.SetInt("Score", GameController.instance.PlayerScore);
        }
    }
    
}
