using UnityEngine;

public class TimeFreezeEffect : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag drives every instance. True grows the effect and false shrinks it.
    /// </summary>
    public static bool grayscaleActive;

    [SerializeField] private GameObject grayscaleObject;
    private GameObject player;
    [SerializeField] private float growthSpeed;
    [SerializeField] private float shrinkSpeed;

    private float scaleLerp;
    private Vector3 startScale;
    private Vector3 fullScale;

    private float camDistance = 0.5f;

    void Start()
    {
        startScale = grayscaleObject.transform.localScale;
        fullScale = new Vector3(20, 20, 20);
        player = GameObject.Find("Player");
    }

    void Update()
    {
        if (grayscaleActive)
        {
            GrayscaleGrow();
        }
        else
        {
            GrayscaleShrink();
        }
    }

    /// <summary>
    /// Makes the grayscale grow larger than the size that it is at
    /// Centered between the camera and the player
    /// Rotation aligned to camera
    /// </summary>
    private void GrayscaleGrow()
    {
        //If grayscale object is not yet set to visible, sets it and changes the rotation
        if (grayscaleObject.GetComponent<MeshRenderer>().enabled == false)
        {
            // Rotation is copied only once, when the effect becomes visible.
            grayscaleObject.GetComponent<MeshRenderer>().enabled = true;
            grayscaleObject.transform.rotation = gameObject.transform.rotation;
        }

        // camDistance 0.5 places the effect at the midpoint of parent and player: parent (0,10,0)
        // and player (4,0,2) give (2,5,1).
        grayscaleObject.transform.position = (gameObject.transform.parent.position + player.transform.position) * camDistance;
        // Lerp clamps t to 0..1, so scaleLerp passing 1 for one frame never overshoots fullScale
        // (20,20,20).
        grayscaleObject.transform.localScale = Vector3.Lerp(startScale, fullScale, scaleLerp);

        //Lerp towards the full size
        if (scaleLerp < 1)
            scaleLerp += Time.deltaTime * growthSpeed;
        else if (scaleLerp > 1)
            scaleLerp = 1;
    }

    /// <summary>
    /// Shrinks the grayscale object to its original size
    /// Centered between the camera and the player
    /// </summary>
    private void GrayscaleShrink()
    {
        //Ensure grayscaleObject can still shrink
        if (grayscaleObject.GetComponent<MeshRenderer>().enabled == true)
        {
            //Shrinks the grayscale object back to invisible
            scaleLerp -= Time.deltaTime * shrinkSpeed;
            // Shrinking starts from wherever growth stopped and keeps going until scaleLerp
            // reaches 0.
            grayscaleObject.transform.position = (gameObject.transform.parent.position + player.transform.position) * camDistance;
            grayscaleObject.transform.localScale = Vector3.Lerp(startScale, fullScale, scaleLerp);
            if (scaleLerp <= 0)
            {
                scaleLerp = 0;
                // Hiding the renderer ends shrinking, and the next grow starts from startScale.
                grayscaleObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }
}
