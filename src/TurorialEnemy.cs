/*
 * Tutorial enemy that starts the dash tutorial when the player hits it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurorialEnemy : MonoBehaviour
{
    public GameObject player;
    public GameObject tutorialController;

    // Start is called before the first frame update
    void Start()
    {
        tutorialController = GameObject.Find("TutorialController");
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Player")
        {
            tutorialController.GetComponent<TutorialController>().startDashTutorial();
        }
    }

    /// <summary>
    /// Unfreezes the player's animation and waits half a second. WaitWhile then holds until a frame
    /// where the mouse button is released, and only then are walking disabled and dashing enabled.
    /// </summary>
    IEnumerator DashTutorial()
    {
        player.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        yield return new WaitWhile(continueTutorial);
        player.GetComponent<PlayerBase>().canWalk = false;
        player.GetComponent<PlayerBase>().canDash = true;
    }

    /// <summary>
    /// Returns false only in the release frame, which is what ends the WaitWhile above.
    /// </summary>
    private bool continueTutorial()
    {
        if (Input.GetMouseButtonUp(0))
        {
            return false;
        }
        return true;
    }

}
