/*
 * Shows the total failure count across all levels, read from the LocalSave.deathTime key, which is
 * 0 when unset.
 */
using UnityEngine;
using UnityEngine.UI;
public class DeathTimeText : MonoBehaviour {

	// Use this for initialization
	void Start () {
        int deathTime = PlayerPrefs.GetInt(LocalSave.deathTime);
        GetComponent<Text>().text = "纠结" + deathTime + "次";
	}
}
