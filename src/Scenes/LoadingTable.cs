using System.Collections;
using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The script of the "LoadingTable" scene. It loads the translation data, saves the master
/// version that the title downloaded, fetches the player data in one batch and then goes on to
/// the "Menu" scene.
/// </summary>
public class LoadingTable : MonoBehaviour
{
	private void Start()
	{
		StartCoroutine(Load());
	}

	private IEnumerator Load()
	{
		MonoBehaviourSingleton<GameManager>.Instance.SetTransData(ObscuredPrefs.GetString(CONST.TRANS_DATA));
		ObscuredPrefs.SetString(CONST.MASTER_VERSION, MonoBehaviourSingleton<GameAPI>.Instance.GetMaster_Version_V2().data_version.master_version);

		GameAPI api = MonoBehaviourSingleton<GameAPI>.Instance;
		api.SetStart();
		api.Player_Me();
		api.Player_Query_Quartz();
		api.Player_Unit(null, true);
		api.Player_Party(null, true);
		api.Player_Item(null, true);
		api.Player_Stage(null, true);
		api.Player_Vip_Status(null, true);
		api.Player_Guardian(null, true);
		api.House_Get_Me_House(null, true);
		api.Explore_Get_Explore_List(null, true);
		api.Cave_Current(null, true);
		api.Execute();
		yield return new WaitUntil(() => api.IsQuerying == false);

		MonoBehaviourSingleton<GameManager>.Instance.LoadScenes("Menu");
	}
}
