/*
 * Holds an enemy prefab with a spawn count and a rate.
 */
using UnityEngine;

public class Wave
{
    public GameObject enemy;
    public int count;
    public float rate;
}
