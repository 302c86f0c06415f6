/*
 * Shows an enemy's level text and head image: SetEnemyInfo hides the image, asks
 * AssetBundleManager to load the head by the character's model id, and shows the image again in
 * the load callback; Reset clears the texture.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using System.Collections.Generic;
using MasterClass;
using ENUM;


public class SimpleEnemy : MonoBehaviour, IReset
{
    public RawImage characterHead_RawImage;

    public Text lv_Text;

    private Dictionary<string, Character_Data> master_Character = null;
    
    public void SetEnemyInfo(string id, int lv)
    {
        master_Character = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(MasterData.character_data);

        characterHead_RawImage.gameObject.SetActive(false);
        lv_Text.text = "Lv." + lv;
        // An id missing from the character master throws KeyNotFoundException here.
        AssetBundleManager.Instance.LoadCharacterHead(master_Character[id].model_id,
            characterHead_RawImage,
            () =>
            {
                characterHead_RawImage.gameObject.SetActive(true);
            }
        );
    }

    public void Reset()
    {
        characterHead_RawImage.texture = null;
    }
}
