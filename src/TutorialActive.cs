using UnityEngine;

/// <summary>
/// Carries the menu's choice into the arena: menu sets playTutorial and GameController reads it, so
/// the object outlives the menu scene.
/// </summary>
public class TutorialActive : MonoBehaviour
{
    public bool playTutorial;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
