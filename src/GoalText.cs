/*
 * Shows goalTime from the referenced GameController as rich text, then destroys its own object
 * after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class GoalText : MonoBehaviour {

    public GameObject gameController;
	// Use this for initialization
	void Start () {
        float goalTime = gameController.GetComponent<GameController>().goalTime;
        GetComponentInChildren<Text>().text = "目标时间：<size=50><color=blue>" + goalTime + "秒</color></size>";
        Destroy(gameObject, 3f);
    }
}
