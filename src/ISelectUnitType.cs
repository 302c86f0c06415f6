/*
 * Base for the selection-mode controllers. GetUseCount counts the occupied slots of a party array,
 * and the virtual hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

public class ISelectUnitType
{
    public static bool isCanChangeParty;
    public int GetUseCount(int[] _party)
    {
        int count = 0;

        // A slot holding 0 counts as empty, so {3, 0, 7} gives 2. A null array throws on Length.
        for (int i = 0; i < _party.Length; ++i)
        {
            if(_party[i]!=0)
            {
                ++count;
            }
        }

        return count;
    }

    public virtual void RegisterBtnEvent()
    {
    }

    public virtual void SetOneSlotDefaultStatus()
    {
    }

    public virtual void UpdateOneSlotStatus(string _id)
    {
    }

    public virtual void CheckIsHaveUpdate()
    {
    }

    public virtual void ChangeParty(int _index)
    {
    }

    public virtual void OnOneSlotClick(string id)
    {
    }

    public virtual void OnClick(GameObject btn)
    {
    }

    public virtual void OnBack()
    {   
    }

    public virtual void Reset()
    {
    }
}
