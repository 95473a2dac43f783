/*
 * Shows one sentence picked uniformly from Tell.Sentence; Random.Range with int bounds excludes
 * the maximum, so the index runs 0 to Count-1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class RandomText : MonoBehaviour {

    private int listCount;
    private int randomCount;
    private List<string> list;

	// Use this for initialization
	void Start () {
        list = Tell.Sentence();
        listCount = list.Count;
        randomCount = Random.Range(0, listCount);
        GetComponent<Text>().text = list[randomCount];
	}

}
