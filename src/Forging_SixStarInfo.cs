/*
 * Drives a six-star info popup for one unit. SetSixStarStatusInfo wires drag and button handlers
 * onto the view, loads the unit's data and passes its id and star level to the view. Swipes and
 * the left and right buttons all end in view.CheckScrollPos with a signed number, and the close
 * button or Reset clear and hide the view.
 */
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class Forging_SixStarInfo : MonoBehaviour
{
    public SixStarInfoView view;

    private APIClass.Player_Unit.Unit_Data unitData;

    private string unit_id;

    private int begin_pos = 0;
    private int end_pos = 0;

    private enum scrollDir
    {
        /// <summary>
        /// Button steps go to the view as +1 for left and -1 for right, through the same parameter
        /// a drag uses for its pixel distance.
        /// </summary>
        left = 1,
        right = -1,
    }

    public void SetSixStarStatusInfo(string _unitID)
    {
        RegisterBtnEvent();

        unit_id = _unitID;

        unitData = MonoBehaviourSingleton<DataManager>.Instance.GetUnitData(unit_id);

        view.SetUI(unit_id, unitData.star_lv);
    }

    public void RegisterBtnEvent()
    {
        EventListener.Get(view.scrollContent_trans.gameObject).onDragBegin = OnDragBeginFunction;
        EventListener.Get(view.scrollContent_trans.gameObject).onDragEnd = OnDragEndFunction;

        EventListener.Get(view.left_btn).onClick = OnClickFunction;
        EventListener.Get(view.right_btn).onClick = OnClickFunction;
        EventListener.Get(view.close_btn).onClick = OnClickFunction;
    }

    private void OnDragBeginFunction(GameObject go)
    {
        begin_pos = (int)Input.mousePosition.x;
    }

    private void OnDragEndFunction(GameObject go)
    {
        // Passes the signed horizontal distance in screen pixels: a drag from x 300 to x 500 gives
        // 200. Both positions are truncated to int.
        end_pos = (int)Input.mousePosition.x;

        view.CheckScrollPos(end_pos - begin_pos);
    }

    private void OnClickFunction(GameObject btn)
    {
        string _se = (btn == view.close_btn) ? CONST.SE_Close : CONST.SE_Common;

        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect(_se);

        if (btn == view.left_btn)
        {
            view.CheckScrollPos((int)scrollDir.left);
        }
        else if (btn == view.right_btn)
        {
            view.CheckScrollPos((int)scrollDir.right);
        }
        else if (btn == view.close_btn)
        {
            view.Reset();

            view.gameObject.SetActive(false);
        }     
    }

    public void Reset()
    {
        // Only an active view is reset, so calling this while the popup is closed does nothing.
        if (view.gameObject.activeSelf)
        {
            view.Reset();

            view.gameObject.SetActive(false);
        }
    }
}
