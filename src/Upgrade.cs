/*
 * Asset holding an upgrade's name, modifier, sign flag and icon.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Upgrade")]
public class Upgrade : ScriptableObject
{
    public string upgradeName;
    public float upgradeModifier;
    public bool negativeModifier;
    public Sprite upgradeImage;
}
