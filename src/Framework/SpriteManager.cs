using System.Collections.Generic;
using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Sprites of the UI atlases by name. Art is not part of this build: each sprite is a blank
/// placeholder named after what was asked for, made once per name.
/// </summary>
public class SpriteManager : MonoBehaviourSingleton<SpriteManager>
{
	private Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

	public Sprite LoadSprite(string name)
	{
		Sprite sprite;
		if (!m_Sprites.TryGetValue(name, out sprite) || sprite == null)
		{
			Texture2D texture = new Texture2D(1, 1);
			texture.name = name;
			sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			m_Sprites[name] = sprite;
		}
		return sprite;
	}

	/// <summary>
	/// The sprite of that name for the game's language (ObscuredPrefs "Language"), e.g.
	/// "zh-TW/sign_word".
	/// </summary>
	public Sprite LoadLocalizeSprite(string name)
	{
		return LoadSprite(ObscuredPrefs.GetString("Language", "zh-TW") + "/" + name);
	}

	/// <summary>
	/// The rank icon (CONST.CHARACTERLEVELR .. UR) of the talent in the character's
	/// character_data row (R for an unknown character).
	/// </summary>
	public Sprite GetTalentImage(string unitId)
	{
		Dictionary<string, MasterClass.Character_Data> characters = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data);
		MasterClass.Character_Data character;
		int talent = characters != null && unitId != null && characters.TryGetValue(unitId, out character) ? character.talent : 0;
		switch ((ENUM.CharacterTalent)talent)
		{
			case ENUM.CharacterTalent.SR:
				return LoadSprite(CONST.CHARACTERLEVELSR);
			case ENUM.CharacterTalent.SSR:
				return LoadSprite(CONST.CHARACTERLEVELSSR);
			case ENUM.CharacterTalent.UR:
				return LoadSprite(CONST.CHARACTERLEVELUR);
			default:
				return LoadSprite(CONST.CHARACTERLEVELR);
		}
	}
}
