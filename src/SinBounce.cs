using UnityEngine;

public class SinBounce : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Summed over frames, the offset is -cos(4t)/8: a 0.125 unit swing with a period of about
        // 1.57 s.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + Mathf.Sin(Time.time * 4) * Time.deltaTime / 2, gameObject.transform.position.z);
    }
}
