/*
 * Tuning values kept as a reusable asset; PlayerBase reads dashDistance, dashCooldown and
 * walkingSpeed from it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerStats")]
public class PlayerStats : ScriptableObject
{
    public int maxHealth;
    public float healthRegen;
    public float dashDistance;
    public float dashCooldown;
    public float walkingSpeed;
    public int multiplierScore;
}
