/*
 * On each click, enables this object's Animation and restarts its ButtonShake clip, stopping any
 * other clip that is playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonShake : MonoBehaviour {

    // Use this for initialization
    void Start() {
        EventListener.Get(gameObject).onClick += Shake;
    }

    void Shake(GameObject btn) {
        btn.GetComponent<Animation>().enabled = true;
        btn.GetComponent<Animation>().Play("ButtonShake", PlayMode.StopAll);
    }
}
