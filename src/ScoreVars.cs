/*
 * Stage, wave, kill, streak and total score tallies kept as an asset made from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScoreVars")]
public class ScoreVars : ScriptableObject
{
    public int stageNumber;
    public int killsScore;
    public int bossScore;

    public int killStreakScore;
    public int highestMultiKill;
    public int totalScore;

    public int currentWave;

}
