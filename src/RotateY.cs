/*
 * Spins the object every frame about one local axis chosen in the inspector, at rotationSpeed
 * degrees per second, negated when clockwise is off.
 */
using UnityEngine;

public class RotateY : MonoBehaviour
{
    public float rotationSpeed;
    public bool clockwise;

    public enum Axis { x, y, z }
    /// <summary>
    /// new Axis() is the first member, x, so rotation is about x until another axis is picked.
    /// </summary>
    public Axis dropdown = new Axis();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
    }

    private void Rotate()
    {
        // Scaled by frame time so speed holds at any frame rate: rotationSpeed 90 at 0.02 s per
        // frame turns 1.8 degrees.
        float rotationAmount = Time.deltaTime * rotationSpeed;

       switch (dropdown)
        {
            case Axis.x:
                if (clockwise == true)
                    transform.Rotate(new Vector3(rotationAmount, 0, 0));
                else
                    transform.Rotate(new Vector3(-rotationAmount, 0, 0));
                break;
                case Axis.y:
                if (clockwise==true)
                    transform.Rotate(new Vector3(0, rotationAmount, 0));
                else
                    transform.Rotate(new Vector3(0, -rotationAmount, 0));
                break;
                case Axis.z:
                if (clockwise == true)
                    transform.Rotate(new Vector3(0, 0, rotationAmount));
                else
                    transform.Rotate(new Vector3(0, 0, -rotationAmount));
                break;
            default:
                break;
        }
    }
}
