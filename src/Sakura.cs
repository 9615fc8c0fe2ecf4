using UnityEngine;

public class Sakura : MonoBehaviour
{
    private Vector3 startingPosition;

    // Start is called before the first frame update
    void Start()
    {
        startingPosition = gameObject.transform.position;
        // Physics.gravity is global, so this changes gravity for every rigidbody, and each Sakura
        // sets it again.
        Physics.gravity = new Vector3(-0.1f, -0.6f, -0.1f);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void OnCollisionEnter(Collision collision)
    {
        
        // Only the position resets. The rigidbody keeps its velocity.
        transform.position = startingPosition;
        
    }
}
