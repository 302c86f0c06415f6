/*
 * Clicking the option button plays the CloseDoor clip on the door animation, while ChangeBg moves
 * the lobby background to the next texture in the array and wraps back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLobbyBg : MonoBehaviour
{
    public GameObject option_btn;
    public Texture[] backgrounds;
    public RawImage bg_rawImage;
    public Animation door_animation;
    int bg_index = 0;

    // Use this for initialization
    void Start() {
        EventListener.Get(option_btn).onClick += CloseDoor ;
    }

    public void ChangeBg() {
        // The index wraps, so with three textures it goes 0→1→2→0. The array needs at least one
        // texture, or indexing it throws.
        if (bg_index + 1 >= backgrounds.Length)
        {
            bg_index = 0;
        }
        else {
            bg_index += 1;
        }

        bg_rawImage.texture = backgrounds[bg_index];
    }

    void CloseDoor(GameObject btn) {
        door_animation.enabled = true;
        door_animation.Play("CloseDoor", PlayMode.StopAll);
    }
}
