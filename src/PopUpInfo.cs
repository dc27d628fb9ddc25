/*
 * Animates a UI popup and a sliding panel with LeanTween. ScaleUp activates the popup, bounces it
 * to full size over one second, writes Text into its first child and schedules a one-second shrink
 * to zero after the given delay, counted from the same call. MoveIn and MoveOut slide MovingPanel
 * to the In or Out anchor in 0.25 s.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PopUpInfo {

    [Header ("PopUpInfo")]
    public GameObject PopUp;
    public string Text;

    [Header ("InOutInfo")]
    public GameObject Out;
    public GameObject In;
    public GameObject MovingPanel;

    public void ScaleUp (float time) {

        PopUp.SetActive (true);
        LeanTween.scale (PopUp.GetComponent<RectTransform> (), new Vector3 (1, 1, 1), 1f)
            .setEase (LeanTweenType.easeOutBounce);
        PopUp.transform.GetChild (0).GetComponent<Text> ().text = Text;
        DeScale (time);
    }

    public void DeScale (float time) {

        LeanTween.scale (PopUp.GetComponent<RectTransform> (), new Vector3 (0, 0, 0), 1f).setDelay (time);
    }

    public void MoveOut () {

        LeanTween.move (MovingPanel, Out.transform.position, .25f).setEase (LeanTweenType.easeInOutBack);
    }

    public void MoveIn () {

        LeanTween.move (MovingPanel, In.transform.position, .25f).setEase (LeanTweenType.easeInOutBack);
    }
}
