/*
 * From Start, a sequence loops forever on unit_btn. The background and Take_Text fade in over 0.5
 * s, hold for 4 s, fade out over 0.5 s, then stay hidden for 30 s, making a 35 s cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnitTake : MonoBehaviour {
    public GameObject unit_btn;
    // Use this for initialization
    void Start() {
        ShowMessage();
    }

    void ShowMessage() {
        Tweener messageBg_anim = unit_btn.transform.Find("Bg_Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f);
        Tweener messageTxt_anim = unit_btn.transform.Find("Take_Text").GetComponent<Text>().DOColor(new Color(0, 0, 0, 1), 0.5f);
        Sequence mySequence = DOTween.Sequence();
        // SetLoops(-1) repeats the whole sequence without end, and each cycle begins again with
        // the fade-in.
        mySequence.SetLoops(-1);
        mySequence.Append(messageBg_anim);
        mySequence.Join(messageTxt_anim);
        mySequence.AppendInterval(4);

        messageBg_anim = unit_btn.transform.Find("Bg_Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.5f);
        messageTxt_anim = unit_btn.transform.Find("Take_Text").GetComponent<Text>().DOColor(new Color(0, 0, 0, 0), 0.5f);
        mySequence.Append(messageBg_anim);
        mySequence.Join(messageTxt_anim);
        mySequence.AppendInterval(30);
    }
}
