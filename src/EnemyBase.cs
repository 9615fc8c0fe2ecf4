/*
 * Holds the tuning for one kind of melee enemy as an editor asset, covering its model, sounds,
 * attack range and timing, speed and score rewards. CreateAssetMenu lets new assets be made from
 * the Enemies/Melee menu, and the private serialized fields are filled in the Inspector.
 */
using UnityEngine;

[CreateAssetMenu(order = 1, fileName = "Melee Enemy", menuName = "Enemies/Melee")]
public class EnemyBase : ScriptableObject
{
    [SerializeField, Tooltip("Model of the entity")]
    Rigidbody enemyModel;

    [SerializeField, Tooltip("Sound when the enemy attacks")]
    AudioClip attackSound;

    [SerializeField, Tooltip("Sound when the enemy dies")]
    AudioClip deathSound;

    [SerializeField, Tooltip("Range at which the enemy can attack")]
    float attackRange;

    [SerializeField, Tooltip("Time it takes between attacks of the enemy")]
    float attackSpeed;

    [SerializeField, Tooltip("Speed at which the enemy traverses across the level")]
    float movementSpeed;

    [SerializeField, Tooltip("Score the enemy grants the player on a succesful takedown")]
    float score;

    [SerializeField, Tooltip("The multiplier applied on a succesful takedown that affects the combo bar")]
    float scoreMultiplierBonus;

    /// <summary>
    /// Each property only returns its field, so other code can read the asset's values but can
    /// change them only by editing the asset.
    /// </summary>
    public Rigidbody EnemyModel { get { return enemyModel; } }
    public AudioClip AttackSound { get { return attackSound; } }
    public AudioClip DeathSound { get { return deathSound; } }
    public float EnemyAttackRange { get { return attackRange; } }
    public float EnemyAttackSpeed { get { return attackSpeed; } }
    public float EnemyMovementSpeed { get { return movementSpeed; } }
    public float EnemyScore { get { return score; } }
    public float EnemyScoreMultiplier { get { return scoreMultiplierBonus; } }
}
