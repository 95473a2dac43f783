/*
 * Spins an object about z at speed degrees per second. It can start at a random 0 to 89 degree
 * angle and can flip direction every reverseTime seconds.
 */
using UnityEngine;

public class RotateWhite : MonoBehaviour
{

    public float speed;
    public bool ifReverse;
    public float reverseTime;
    private float timer;
    public bool ifNotRandom;

    // Use this for initialization
    void Start()
    {
        if (!ifNotRandom)
        {
            transform.Rotate(0, 0, Random.Range(0, 90));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ifReverse)
        {
            timer += Time.deltaTime;
            // Strict > flips on the first frame past reverseTime, and the overshoot is discarded
            // when timer resets to 0.
            if (timer > reverseTime)
            {
                speed = -speed;
                timer = 0;
            }
        }
        transform.Rotate(0, 0, Time.deltaTime * speed);
    }

}
