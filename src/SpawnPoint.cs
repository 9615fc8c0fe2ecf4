using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public Color gizmoColor = Color.red;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Editor-only marker drawn as a half-unit cube in gizmoColor. Nothing here runs at play time.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawCube(transform.position, new Vector3(0.5f, 0.5f, 0.5f));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
