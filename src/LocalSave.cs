using UnityEngine;

/// <summary>
/// Shared PlayerPrefs key names.
/// </summary>
public class LocalSave : MonoBehaviour {

    public const string ifNew = "ifNew";
    public const string deathTime = "deathTime";
	// Use this for initialization
	void Start () {
        
	}

}
