/*
 * Fills a two-slot upgrade screen with two distinct random upgrades numbered 1 to 6. While
 * upgradeScreen is true, Update draws one number per frame into choices and skips repeats. Once
 * two are held, it applies them in order, the first to slot 1 and the second to slot 2, then
 * clears upgradeScreen and resets for the next screen. Upgrade maps each number to a sprite and a
 * text and writes into the slot chosen by upGradeImageChoice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSelection : MonoBehaviour
{
    int bonusLife;
    int pickUpLifeTimeExtension;
    int pickUpDurationExtension;
    int pickUpSpawnRate;
    int increaseMovementWalkingSpeed;
    int dashCooldownReduction;

    bool bonusLifeActive;
    bool pickUpLifeTimeExtensionActive;
    bool pickUpDurationExtensionActive;
    bool pickUpSpawnRateActive;
    bool increaseMovementWalkingSpeedActive;
    bool dashCooldownReductionActive;

    public Image upgrade1;
    public Image upgrade2;
    public Image upgrade3;
    public Image upgrade4;
    public Image upgrade5;
    public Image upgrade6;
    Image upgradeImage1;
    Image upgradeImage2;
    GameObject upgradeObject1;
    GameObject upgradeObject2;

    public string upgradeText1;
    public string upgradeText2;
    public string upgradeText3;
    public string upgradeText4;
    public string upgradeText5;
    public string upgradeText6;

    Text upgradeImageText1;
    Text upgradeImageText2;
    GameObject upgradeObjectText1;
    GameObject upgradeObjectText2;

    Sprite BONUSLIFE;
    Sprite PICKUPLIFEEXTENSION;
    Sprite PICKUPDURATIONEXTENSION;
    Sprite PICKUPSPAWNRATE;
    Sprite INCREASEMOVEMENTWALKINGSPEED;
    Sprite DASHCOOLDOWNREDUCTION;

    /// <summary>
    /// Set from outside to request a new pair; cleared once both slots are filled.
    /// </summary>
    public bool upgradeScreen;

    /// <summary>
    /// Number being applied, read by Upgrade; afterwards it keeps the last one applied.
    /// </summary>
    public int choice;
    /// <summary>
    /// Counts the choices applied on the current screen.
    /// </summary>
    int picks;
    /// <summary>
    /// Slot (1 or 2) the next applied choice goes to.
    /// </summary>
    int upGradeImageChoice = 1;
    /// <summary>
    /// Distinct numbers from 1 to 6 for the current screen; applied and emptied as soon as it holds
    /// two.
    /// </summary>
    public List<int> choices = new List<int>();

    void Start()
    {
        // GameObject.Find returns only active objects, so both slots and both text objects must be
        // active here, or the GetComponent calls throw.
        upgradeObject1 = GameObject.Find("upgrade_1");
        upgradeObject2 = GameObject.Find("upgrade_2");
        upgradeImage1 = upgradeObject1.GetComponent<Image>();
        upgradeImage2 = upgradeObject2.GetComponent<Image>();

        // Resources.Load finds assets by path under a Resources folder and returns null when none
        // matches, which leaves that sprite empty.
        BONUSLIFE = Resources.Load<Sprite>("Samurai_Flag");
        PICKUPLIFEEXTENSION = Resources.Load<Sprite>("name");
        PICKUPDURATIONEXTENSION = Resources.Load<Sprite>("name");
        PICKUPSPAWNRATE = Resources.Load<Sprite>("name");
        INCREASEMOVEMENTWALKINGSPEED = Resources.Load<Sprite>("name");
        DASHCOOLDOWNREDUCTION = Resources.Load<Sprite>("name");

        upgradeObjectText1 = GameObject.Find("upgrade_1_text");
        upgradeObjectText2 = GameObject.Find("upgrade_2_text");
        upgradeImageText1 = upgradeObjectText1.GetComponent<Text>();
        upgradeImageText2 = upgradeObjectText2.GetComponent<Text>();
    }

    void Update()
    {
        // Example: choices [4, 2] puts the spawn-rate sprite in slot 1 and the life-extension
        // sprite in slot 2, leaving picks 2 and upGradeImageChoice 3.
        if (choices.Count == 2)
        {
            foreach (int number in choices)
            {
                choice = number;
                Upgrade();
                upgradeScreen = false;
                picks = picks + 1;
                upGradeImageChoice = upGradeImageChoice + 1;
            }
        }

        // After both picks, picks equals Count (2), and the list is emptied and the slots start
        // again at 1 for the next screen.
        if (picks == choices.Count)
        {
            choices.Clear();
            picks = 0;
            upGradeImageChoice = 1;
        }

        // This runs after the reset, and a full pair has already cleared upgradeScreen, so the
        // list never passes two within one frame.
        if (upgradeScreen)
        {
            PickRandomNumbers();
        }
    }

    private void PickRandomNumbers()
    {
        // Reseeds Unity's generator from the current millisecond (0 to 999). Range(1, 7) on ints
        // excludes 7, giving 1 to 6.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        int randomInt = UnityEngine.Random.Range(1, 7);

        // A repeat adds nothing this frame; the next frame draws again.
        if (!choices.Contains(randomInt))
        {
            choices.Add(randomInt);

        }
        else
        {
            randomInt = UnityEngine.Random.Range(1, 7);
        }
    }

    private void Upgrade()
    {
        switch (choice)
        {
            case 1:
                // Takes active Text components under this object in hierarchy order and needs at
                // least two. Both calls for one screen write the same two, so the second choice's
                // text is what remains.
                Text[] UpText = GetComponentsInChildren<Text>();

                UpText[0].text = "old";
                UpText[1].text = upgradeText1;

                // Only slots 1 and 2 exist; any other value sets no sprite.
                if(upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = BONUSLIFE;    
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = BONUSLIFE;
                }

                break;


            case 2:
                Text[] UpText2 = GetComponentsInChildren<Text>();

                UpText2[0].text = "old";
                UpText2[1].text = upgradeText2;

                if (upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = PICKUPLIFEEXTENSION;
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = PICKUPLIFEEXTENSION;
                }

                break;

            case 3:
                Text[] UpText3 = GetComponentsInChildren<Text>();

                UpText3[0].text = "old";
                UpText3[1].text = upgradeText3;

                if (upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = PICKUPDURATIONEXTENSION;
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = PICKUPDURATIONEXTENSION;
                }

                break;

            case 4:
                Text[] UpText4 = GetComponentsInChildren<Text>();

                UpText4[0].text = "old";
                UpText4[1].text = upgradeText4;
                if (upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = PICKUPSPAWNRATE;
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = PICKUPSPAWNRATE;
                }


                break;

            case 5:
                Text[] UpText5 = GetComponentsInChildren<Text>();

                UpText5[0].text = "old";
                UpText5[1].text = upgradeText5;
                if (upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = INCREASEMOVEMENTWALKINGSPEED;
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = INCREASEMOVEMENTWALKINGSPEED;
                }


                break;

            case 6:
                Text[] UpText6 = GetComponentsInChildren<Text>();

                UpText6[0].text = "old";
                UpText6[1].text = upgradeText6;
                if (upGradeImageChoice == 1)
                {
                    upgradeImage1.sprite = DASHCOOLDOWNREDUCTION;
                }
                if (upGradeImageChoice == 2)
                {
                    upgradeImage2.sprite = DASHCOOLDOWNREDUCTION;
                }
                break;
            // Numbers outside 1 to 6 change nothing.
            default:
                break;
        }
    }
}
