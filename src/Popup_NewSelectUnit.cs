/*
 * Opens a unit-selection popup whose behaviour comes from a controller chosen by SelectType in
 * SetInfo: leader, explore, or party and special-party selection. SetInfo must run before In,
 * because In reads the title, the party flag and the default party it stores. In requests the
 * player's units and only on success sets up the UI, the optional party scroll and base.In. OnIn
 * builds the unit list wired to the controller's slot-click handler, and Out resets the view and
 * the controller and then drops the controller.
 */
using ENUM;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using UnityEngine.EventSystems;

public class Popup_NewSelectUnit : GamePanel
{
    public SelectUnitView view;

    private ISelectUnitType                _nowSelectControl;

    private SelectType                     nowType;
    private string                         partyListTitle;
    private string                         defaultUseParty;
    private string                         popupTitle;
    private bool                           isShowParty;
    private bool                           isCanChangeParty;

    public override void SetInfo(params object[] _data)
    {
        // _data[0] must be a SelectType, and the meaning of the later indices depends on which one
        // it is.
        nowType = (SelectType)_data[0];

        switch (nowType)
        {
            case SelectType.Leader:
                popupTitle = "021000013";
                isShowParty = false;
                isCanChangeParty = false;
                _nowSelectControl = new SelectLeader(view,_data);
                view.UpdateUseingUnitCount(false,0);
                break;

            case SelectType.Explore:
                popupTitle = "026000053";
                isShowParty = false;
                isCanChangeParty = false;
                _nowSelectControl = new SelectExploreUnit(view,_data);
                // Explore expects _data[1] to be an int[] of slots, and its non-zero entries give
                // the count shown.
                view.UpdateUseingUnitCount(true,_nowSelectControl.GetUseCount((int[])_data[1]));
                break;

            case SelectType.SPParty:
            case SelectType.Unit:
                popupTitle = Utility.LoadString(_data[1]);
                partyListTitle = Utility.LoadString(_data[2]);
                isShowParty = Utility.LoadBool(_data[4]);
                isCanChangeParty = Utility.LoadBool(_data[5]);

                // When the party can change, the player's current use_party index becomes the
                // default; otherwise _data[3] does. The string is later a key into party_data here
                // and is parsed with int.Parse in In, so it must be numeric and present.
                defaultUseParty = isCanChangeParty ? MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().use_party.ToString() : Utility.LoadString(_data[3]);
                         
                _nowSelectControl = new SelectPartyUnit(view,_data);
                view.UpdateUseingUnitCount(true,_nowSelectControl.GetUseCount(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Party().party_data[defaultUseParty]));
                break;
            
            default:
                break;
        }
    }

    protected override void OnIn()
    {
        view.CreateUnitList(nowType == SelectType.SPParty, _nowSelectControl.OnOneSlotClick);
        _nowSelectControl.SetOneSlotDefaultStatus();
    }

    public override void In()
    {
        // The whole UI setup waits for the Player_Unit callback. On failure base.In is never
        // called.
        MonoBehaviourSingleton<GameAPI>.Instance.Player_Unit((success,errorCode,data) =>
        {
            if(success)
            {
                view.SetUI(popupTitle, isShowParty);

                if(isShowParty)
                {
                    // The party scroll starts on the default party, and changes go to the
                    // controller's ChangeParty.
                    view.SetPartyScrollInfo(Localization.GetString(partyListTitle), int.Parse(defaultUseParty), isCanChangeParty, _nowSelectControl.ChangeParty);
                }

                base.In();
            }
        }, true, null);
    }

    protected override void OnOut()
    {
    }

    public override void Out(UnityEngine.Events.UnityAction action)
    {
        // The view and the controller are reset before the reference is dropped, so a later
        // SetInfo must create a new controller before In.
        view.Reset();
        _nowSelectControl.Reset();
        _nowSelectControl = null;
        
        base.Out(action);
    }
}
