/*
 * Drives the player block. Start gives it a velocity of 3 along one of four axes. It turns a
 * quarter turn relative to its heading on a screen-half touch (Android), an arrow key (Windows) or
 * TurnLeft/TurnRight. On a Wall trigger it spawns particles, sets the scene controller's game-over
 * flag and removes itself after a second. It also destroys itself once GameController.gamePass is
 * set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMotion : MonoBehaviour {

    public float speed;
    public enum BallStartSpeed
    {
        Down = 0,
        Forward = 1,
        Left = 2,
        Right = 3
    }
    public BallStartSpeed ballStartSpeed;
    public ParticleSystem playerDestroy;
    private Rigidbody2D rigid;
    private Vector2 forword;
    private Vector2 back;
    private Vector2 left;
    private Vector2 right;
    

    // Use this for initialization
    void Start () {
        // Overwrites any Inspector value, so every level starts at speed 3.
        speed = 3;
        rigid = GetComponent<Rigidbody2D>();

        if(ballStartSpeed == BallStartSpeed.Forward)
        {
            rigid.velocity = new Vector2(0, speed);
        }
        else if(ballStartSpeed == BallStartSpeed.Down)
        {
            rigid.velocity = new Vector2(0, -speed);
        }
        else if(ballStartSpeed == BallStartSpeed.Left)
        {
            rigid.velocity = new Vector2(-speed, 0);
        }
        else if (ballStartSpeed == BallStartSpeed.Right)
        {
            rigid.velocity = new Vector2(speed, 0);
        }

        //代码可读性
        forword = new Vector2(0, speed);
        back = new Vector2(0, -speed);
        left = new Vector2(-speed, 0);
        right = new Vector2(speed, 0);
    }
	
	// Update is called once per frame
	void Update () {
        if (GameController.gamePass)
        {
            print(1);
            Destroy(gameObject);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            // Only a single touch in its Began phase turns; two or more simultaneous touches are
            // ignored.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // Left half means x at or below Screen.width / 2, integer division, e.g. 1080
                    // gives 540.
                    if (Input.touches[0].position.x <= Screen.width / 2)
                    {
                        // Left turn is counterclockwise: up to left, down to right, left to down,
                        // right to up.
                        if (rigid.velocity == forword)
                        {
                            rigid.velocity = left;
                        }
                        else if (rigid.velocity == back)
                        {
                            rigid.velocity = right;
                        }
                        else if (rigid.velocity == left)
                        {
                            rigid.velocity = back;
                        }
                        else if (rigid.velocity == right)
                        {
                            rigid.velocity = forword;
                        }
                    }
                    else
                    {
                        // Right turn is the clockwise inverse of the left mapping.
                        if (rigid.velocity == forword)
                        {
                            rigid.velocity = right;
                        }
                        else if (rigid.velocity == back)
                        {
                            rigid.velocity = left;
                        }
                        else if (rigid.velocity == left)
                        {
                            rigid.velocity = forword;
                        }
                        else if (rigid.velocity == right)
                        {
                            rigid.velocity = back;
                        }
                    }
                }
            }

        }

        else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (rigid.velocity == forword)
                {
                    rigid.velocity = left;
                }
                else if (rigid.velocity == back)
                {
                    rigid.velocity = right;
                }
                else if (rigid.velocity == left)
                {
                    rigid.velocity = back;
                }
                else if (rigid.velocity == right)
                {
                    rigid.velocity = forword;
                }
            }

            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (rigid.velocity == forword)
                {
                    rigid.velocity = right;
                }
                else if (rigid.velocity == back)
                {
                    rigid.velocity = left;
                }
                else if (rigid.velocity == left)
                {
                    rigid.velocity = forword;
                }
                else if (rigid.velocity == right)
                {
                    rigid.velocity = back;
                }
            }
        }

    }

    /// <summary>
    /// Public entry for the same counterclockwise mapping as a left-half touch.
    /// </summary>
    public void TurnLeft()
    {
        if (rigid.velocity == forword)
        {
            rigid.velocity = left;
        }
        else if (rigid.velocity == back)
        {
            rigid.velocity = right;
        }
        else if (rigid.velocity == left)
        {
            rigid.velocity = back;
        }
        else if (rigid.velocity == right)
        {
            rigid.velocity = forword;
        }
    }

    /// <summary>
    /// Public entry for the clockwise mapping.
    /// </summary>
    public void TurnRight()
    {

        if (rigid.velocity == forword)
        {
            rigid.velocity = right;
        }
        else if (rigid.velocity == back)
        {
            rigid.velocity = left;
        }
        else if (rigid.velocity == left)
        {
            rigid.velocity = forword;
        }
        else if (rigid.velocity == right)
        {
            rigid.velocity = back;
        }
    }

    /// <summary>
    /// Disabling the collider at once stops repeated wall triggers, while the 1 s destroy delay
    /// lets the crash sound play.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Wall")
        {
            Instantiate(playerDestroy, transform.position, Quaternion.identity);
            //根据场景判断，记住GameOver.现在看来这种方法好大方

            if(SceneManager.GetActiveScene().name == "New")
            {
                GameControllerFornew.gameOver = true;
            }
            else
            {
                GameController.gameOver = true;
            }
            GetComponent<AudioSource>().Play();
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<TrailRenderer>().enabled = false;
            Destroy(gameObject, 1);
        }
    }
}
