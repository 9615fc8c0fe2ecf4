/*
 * Deactivates the GameObject this component sits on when setFalse is called.
 */
using UnityEngine;

public class setActiveFalse : MonoBehaviour
{
    public void  setFalse()
    {
        this.gameObject.SetActive(false);
    }

}
