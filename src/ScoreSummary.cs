/*
 * Fills the results panel's text fields from a ScoreVars object each time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreSummary : MonoBehaviour
{

    public GameObject stageTitle;
    public GameObject killsVarText;
    public GameObject bossVarText;
    public GameObject multiplierVarText;
    public GameObject totalScoreVarText;
    public ScoreVars scoreVars;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        // Filling the texts on enable rather than in Start refreshes them every time the panel is
        // shown.
        setTextVariables();
    }

    void setTextVariables()
    {
        // The total is the sum of the three parts: 300 from kills, 500 from the boss and 200 from
        // the streak give 1000.
        int totalScore = scoreVars.killStreakScore + scoreVars.killsScore + scoreVars.bossScore;

        stageTitle.GetComponent<Text>().text = "Results Stage " + scoreVars.stageNumber;
        killsVarText.GetComponent<Text>().text = scoreVars.killsScore.ToString();
        bossVarText.GetComponent<Text>().text = scoreVars.bossScore.ToString();
        multiplierVarText.GetComponent<Text>().text = scoreVars.killStreakScore.ToString();

        totalScoreVarText.GetComponent<Text>().text = totalScore.ToString();
    }
}
