/*
 * Each click on this object hides units[unit_index], moves the index to the next unit with
 * wraparound, and shows that unit, so only one unit is visible per click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeUnit : MonoBehaviour {
    public GameObject[] units;
    int unit_index = 0;
    // Use this for initialization
    void Start() {
        EventListener.Get(gameObject).onClick += Change_Unit;
    }

    void Change_Unit(GameObject btn) {
        units[unit_index].SetActive(false);

        if (unit_index + 1 >= units.Length)
        {
            unit_index = 0;
        }
        else
        {
            unit_index += 1;
        }

        units[unit_index].SetActive(true);
    }
}
