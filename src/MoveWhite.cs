/*
 * Moves an object back and forth along its local x or y axis, reversing every backTime seconds.
 */
using UnityEngine;

public class MoveWhite : MonoBehaviour
{

    public float speed;
    public enum Direction
    {
        LeftRight = 0,
        ForwardBack = 1
    }
    public Direction direction;
    public float backTime;
    private float timer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (direction == Direction.LeftRight)
        {
            transform.Translate(new Vector2(+Time.deltaTime * speed, 0));
        }
        else
        {
            transform.Translate(new Vector2(0, +Time.deltaTime * speed));
        }
        timer += Time.deltaTime;
        // Example: speed 2, backTime 1.5 gives about 3 units one way, then 3 back, repeating; time
        // past backTime is dropped at the reset.
        if(timer >= backTime)
        {
            speed = -speed;
            timer = 0;
        }
    }
}
