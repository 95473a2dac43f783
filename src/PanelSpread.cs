/*
 * Fades its Image toward opaque white each frame and resets it to transparent black when disabled,
 * so every enable fades in again from zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelSpread : MonoBehaviour {

	void Update () {
        //因为disable的时候不能直接变回原来的颜色，所以用一个中间变量来解决颜色变化问题
        GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, Color.white, Time.deltaTime * 5f);
    }

    private void OnDisable()
    {
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }
}
