/*
 * List slot for one voice line. SetInfo stores the ids and field names and redraws the slot. A
 * null voice field marks the slot locked: the lock overlay shows the required grade name, the
 * sound icon is hidden and clicks are ignored. Awake registers the click handler once.
 */
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class Sound_OneSlot2 : MonoBehaviour
{
    public delegate void SoundSlotDelegate(string voice_name, string word_name);   
	public SoundSlotDelegate OnSoundClick;

    public Text voiceTitle;
    public Text voiceNum;
    public GameObject lockedObj;
    public Image soundIcon;

    private string voice_id;
    private string voice_title;
    private string grade_name;
    private string voice_field;
    private string word_field;

    void Awake()
    {
        RegisterBtnEvent();
    }

    public void SetInfo(string _voice_id,string _voice_title,string _grade,string _grade_name,string _voice_field,string _word_field)
    {
        voice_id = _voice_id;
        voice_title = _voice_title;
        grade_name = _grade_name;
        voice_field = _voice_field;
        word_field = _word_field;

        RefreshUI();
    }

    public void RegisterBtnEvent()
    {
        EventListenerScroll.Get(this.gameObject).onClick = OnClickFunction;
    }

    private void OnClickFunction(GameObject soundObj)
    {
        // Clicks are ignored while the slot is locked or has no subscriber. The handler passes on
        // the field names, not the localized title.
        if(soundObj == this.gameObject && voice_field != null && OnSoundClick != null)
        {
            OnSoundClick(voice_field,word_field);
        }
    }

    private void RefreshUI()
    {
        // Each refresh starts unlocked, so a slot refreshed again with a non-null field drops an
        // earlier lock.
        lockedObj.SetActive(false);
        
        voiceTitle.text = Localization.GetString(voice_title);
        voiceNum.text = voice_id;
        soundIcon.gameObject.SetActive(true);

        if( voice_field == null)
        {
            lockedObj.SetActive(true);
            soundIcon.gameObject.SetActive(false);
            // The lock message formats its localized template with the localized grade name needed
            // to unlock the line.
            Utility.GetComponent<Text>(lockedObj,"Locked_Text").text = Localization.GetString("035000012",Localization.GetString(grade_name));
        }
    }
}
