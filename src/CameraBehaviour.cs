/*
 * Makes the camera follow the player on x and z while keeping its own height, and stops it at the
 * box set by minBounds and maxBounds. Running in LateUpdate means the player has already moved
 * this frame. testUpdate clamps each axis the player has crossed and flags it, and the follow
 * steps then copy the player's coordinate into any unflagged axis.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {

	public GameObject player;
	private bool leftRightBoundary;
	private bool upDownBoundary;
	private Vector3 offset;
	public Vector3 maxBounds;
	public Vector3 minBounds;

	public int angleOffset;

	private Vector3 highestPosition;

	// Use this for initialization
	void Start () {
        offset = transform.position - player.transform.position;
    }
	
	// Update is called once per frame
	void LateUpdate () {
        testUpdate();

	}

    void testUpdate()
    {
        // Starting from the camera's own position leaves its y untouched, since only x and z are
        // written below.
        Vector3 newCameraPos = transform.position;

        transform.position = player.transform.position;

        if (player.transform.position.x > maxBounds.x)
        {
            upDownBoundary = true;
            // x keeps the angleOffset shift even at a bound: with maxBounds.x 20 and angleOffset
            // 5, a player at x 25 leaves the camera at x 15.
            newCameraPos.x = maxBounds.x - angleOffset;
            transform.position = newCameraPos;
        }
        else if (player.transform.position.x < minBounds.x)
        {
            upDownBoundary = true;
            newCameraPos.x = minBounds.x - angleOffset;
            transform.position = newCameraPos;
        }
        else
        {
            upDownBoundary = false;
        }

        if (player.transform.position.z >= maxBounds.z)
        {
            leftRightBoundary = true;
            newCameraPos.z = maxBounds.z;
            transform.position = newCameraPos;
        }
        else if (player.transform.position.z <= minBounds.z)
        {
            leftRightBoundary = true;
            newCameraPos.z = minBounds.z;
            transform.position = newCameraPos;
        }
        else
        {
            leftRightBoundary = false;
        }

        if (!upDownBoundary)
        {
            newCameraPos.x = player.transform.position.x - angleOffset;
            transform.position = newCameraPos;
        }

        if (!leftRightBoundary)
        {
            newCameraPos.z = player.transform.position.z;
            transform.position = newCameraPos;
        }
    }
}
