using UnityEngine;

/// <summary>
/// Keeps the camera at the offset it had from the player at start.
/// </summary>
public class CameraMove : MonoBehaviour
{

    public Transform player;
    private Vector3 startPos;
    // Use this for initialization
    void Start()
    {
        startPos = transform.position - player.position;

    }

    // Update is called once per frame
    void Update()
    {
        // The player destroys itself on death or pass, so following stops then.
        if (player != null)
        {
            transform.position = player.position + startPos;
        }

    }
}
