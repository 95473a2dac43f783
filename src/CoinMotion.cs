/*
 * Spins a coin and, on a Player trigger, adds to the coin counter of the controller running the
 * scene: GameControllerFornew in the "New" scene, GameController elsewhere. It then plays its
 * sound, spawns a particle burst and removes itself after half a second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoinMotion : MonoBehaviour {
    public ParticleSystem destroyCoin;

	// Use this for initialization
	void Start () {
        transform.Rotate(0, 0, Random.Range(0, 360));
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(0, 0, 3);
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            if (SceneManager.GetActiveScene().name == "New")
            {
                GameControllerFornew.CoinCount++;
            }
            else
            {
                GameController.coinsCount++;
                //为了游戏通关，不写成一个函数
                if (GameController.coinsCount == GameController.coinsMaxCount)
                {
                    GameController.coinGet = true;
                }
            }


            GetComponent<AudioSource>().Play();
            ParticleSystem destroyPartical = Instantiate(destroyCoin, transform.position, Quaternion.identity);
            Destroy(destroyPartical.gameObject, 0.5f);
            // Disabling sprite and collider at once lets the sound finish during the 0.5 s delay
            // without another trigger counting the coin again.
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            Destroy(gameObject, 0.5f);
        }


    }


}
