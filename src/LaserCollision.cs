using UnityEngine;

public class LaserCollision : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter(Collider collision)
    {
        // Each separate trigger entry costs 30 life, with no invincibility check.
        if (collision.gameObject.tag == "Player")
        {
            GameController.instance.PlayerLife -= 30;
        }
    }
}
