using UnityEngine;

public class SoundSettingsStartOfGame : MonoBehaviour {
    // Use this for initialization

    private void Awake()
    {
        // A saved "toggle" of 1 unmutes. A missing key reads as 0, so sound starts muted.
        if (PlayerPrefs.GetInt("toggle", 0) == 1)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
