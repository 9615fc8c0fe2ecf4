/*
 * Offers two different random upgrades from upgradeList on two UI slots, showing each one's
 * current and rolled percentage, and applies the picked one to playerStats. generateUpgrades fills
 * tempList and rolls both bonuses. chosenUpgrade reads that state, so generateUpgrades has to run
 * before it. A picked stat is recomputed as its defaultPlayerStats value times the upgrade's
 * accumulated modifier, until ResetModifiers restores the defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSystem : MonoBehaviour {

	public static UpgradeSystem instance;

	// Place in player object.
	public PlayerStats playerStats;
	public PlayerStats defaultPlayerStats;

	public List<Upgrade> upgradeList;
	List<Upgrade> tempList;
	List<Upgrade> choiceUpgrade;


	public GameObject upgradeImage1;
	public GameObject oldText1;
	public GameObject newText1;
	public GameObject upgradeTitle1;

	public GameObject upgradeImage2;
	public GameObject oldText2;
	public GameObject newText2;
	public GameObject upgradeTitle2;

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so rolls run from minPercentage to
	/// maxPercentage − 1.
	/// </summary>
	[SerializeField]
	[Range(1,20)]
	int minPercentage;
	[SerializeField]
	[Range(1, 50)]
	int maxPercentage;

	/// <summary>
	/// Percentage-point bonuses rolled for slots 0 and 1, which chosenUpgrade applies.
	/// </summary>
	int randomUpgradeStat1;
	int randomUpgradeStat2;

	// Use this for initialization
	void Start () {
		
	}

	void Awake()
	{
		instance = this;

		tempList = new List<Upgrade>();
		choiceUpgrade = new List<Upgrade>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	
	public void generateUpgrades()
	{
		//2 random upgrades get pushed to the buttons. 
		tempList.Clear();
		// After this, tempList and choiceUpgrade are the same list object.
		tempList = getUpgrades();

		rollRandomStats();

		upgradeImage1.GetComponent<Image>().sprite = tempList[0].upgradeImage;
		upgradeImage2.GetComponent<Image>().sprite = tempList[1].upgradeImage;

		upgradeTitle1.GetComponent<Text>().text = tempList[0].upgradeName;
		upgradeTitle2.GetComponent<Text>().text = tempList[1].upgradeName;
	}

	List<Upgrade> getUpgrades()
	{
		choiceUpgrade.Clear();
		// If the two indices match, the method calls itself until they differ, so upgradeList
		// needs at least two entries.
		int randomIndex = Random.Range(0, upgradeList.Count);
		int randomIndex2 = Random.Range(0, upgradeList.Count);

		if (randomIndex != randomIndex2)
		{
			choiceUpgrade.Add(upgradeList[randomIndex]);
			choiceUpgrade.Add(upgradeList[randomIndex2]);
		}
		else{
			// The recursive call clears and refills the shared choiceUpgrade, which this call then
			// returns.
			getUpgrades();
		}
		return choiceUpgrade;
	}

	public void rollRandomStats(){

		if (tempList[0].negativeModifier)
		{
			// With min 5 and max 10, a negative upgrade rolls −5 to −9.
			randomUpgradeStat1 = Random.Range(minPercentage, maxPercentage) * -1;
		}
		else{
			randomUpgradeStat1 = Random.Range(minPercentage, maxPercentage);	
		}

		if (tempList[1].negativeModifier)
		{
			randomUpgradeStat2 = Random.Range(minPercentage, maxPercentage) * -1;
		}
		else
		{
			randomUpgradeStat2 = Random.Range(minPercentage, maxPercentage);
		}


		oldText1.GetComponent<Text>().text = (tempList[0].upgradeModifier * 100f).ToString() + "%"; 
		oldText2.GetComponent<Text>().text = (tempList[1].upgradeModifier * 100f).ToString() + "%";

		// A modifier of 1.0 with a roll of 7 shows 100% as the old value and 107% as the new one.
		newText1.GetComponent<Text>().text = (tempList[0].upgradeModifier * 100f + randomUpgradeStat1).ToString() + "%";
		newText2.GetComponent<Text>().text = (tempList[1].upgradeModifier * 100f + randomUpgradeStat2).ToString() + "%";

	}


	public void chosenUpgrade(int upgrade)
	{
		//Saves one of the 2 upgrades which can be chosen at the beginning.
		Upgrade chosen = tempList[upgrade];

		if (upgrade == 0)
		{
			// The roll stays on the Upgrade in upgradeList, so picking it again stacks: 1.07, then
			// 1.07 + 0.05 = 1.12.
			chosen.upgradeModifier += randomUpgradeStat1 / 100f;
		}

		if (upgrade == 1)
		{
			chosen.upgradeModifier += randomUpgradeStat2 / 100f;
		}


		// A name outside these five cases changes no stat but keeps the modifier change.
		switch (chosen.upgradeName)
		{
			case "Dash Cooldown":
				playerStats.dashCooldown = defaultPlayerStats.dashCooldown * chosen.upgradeModifier;
				break;
			case "Dash Distance":
				playerStats.dashDistance = defaultPlayerStats.dashDistance * chosen.upgradeModifier;
				break;
			case "Health Regen":
                playerStats.healthRegen = defaultPlayerStats.healthRegen * chosen.upgradeModifier;
				break;
			case "Health":
				// The int cast truncates: 10 × 1.15 is about 11.5 and gives 11.
				playerStats.maxHealth = (int)(defaultPlayerStats.maxHealth * chosen.upgradeModifier);
				GameController.instance.maxLife = playerStats.maxHealth;
				break;
			case "Walking Speed":
                playerStats.walkingSpeed = defaultPlayerStats.walkingSpeed * chosen.upgradeModifier;
				break;
		}


		Time.timeScale = 1;

		GameStateController.instance.hideUpgrade2();
	}


	/// <summary>
	/// Puts every upgrade's modifier back to 1 and copies the five default stats, undoing all
	/// picks.
	/// </summary>
	public void ResetModifiers(){
		foreach(Upgrade upgrade in upgradeList){
			upgrade.upgradeModifier = 1;
		}
		playerStats.maxHealth = defaultPlayerStats.maxHealth;
		playerStats.dashCooldown = defaultPlayerStats.dashCooldown;
		playerStats.dashDistance = defaultPlayerStats.dashDistance;
        playerStats.healthRegen = defaultPlayerStats.healthRegen;
        playerStats.walkingSpeed = defaultPlayerStats.walkingSpeed;
	}
}
