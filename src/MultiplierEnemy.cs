using UnityEngine;

public class MultiplierEnemy : MonoBehaviour
{
    GameObject tutorialController;
    // Start is called before the first frame update
    void Start()
    {
        tutorialController = GameObject.Find("TutorialController");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Destroying this enemy tells the tutorial to spawn its last enemy. This also runs when the
    /// scene unloads, where the tutorial controller may already be gone.
    /// </summary>
    private void OnDestroy()
    {
        if (tutorialController) tutorialController.GetComponent<TutorialController>().spawnFinalEnemy = true;
    }
}
