/*
 * Starts a scene load from the start screen. LoadLevel hides every object tagged startScreen,
 * shows the loading text and runs LoadNewScene, which loads the named scene asynchronously and
 * waits until it is done.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class menu : MonoBehaviour
{
    public static menu _instance;
    public bool playTutorial = false;
    public GameObject LoadingText;

    IEnumerator LoadNewScene(string level)
    {
        // The tutorial has no scene of its own: it sets playTutorial on the TutorialActive object
        // and loads the arena scene.
        if (level == "tutorial")
        {
            GameObject tutorial = GameObject.Find("TutorialActive");
            tutorial.GetComponent<TutorialActive>().playTutorial = true;
            level = "Scn_Arena+Pause";
        }
        AsyncOperation async = SceneManager.LoadSceneAsync(level);

        while (async.isDone == false)
            yield return null;
    }
    public void LoadLevel(string level)
    {
        var objectsToTurnOff = GameObject.FindGameObjectsWithTag("startScreen");
        foreach (var objectName in objectsToTurnOff)
        {
            objectName.SetActive(false);
        }

        LoadingText.SetActive(true);
        StartCoroutine(LoadNewScene(level));
    }
}
