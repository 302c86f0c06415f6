using System.Collections;
using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The script of the "LoadingTable" scene. It loads the translation data, saves the master
/// version that the title downloaded, fetches the player data in one batch and, once it succeeded,
/// goes on to the "Menu" scene.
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

		// Goes on once every call has succeeded; a failure leaves the error dialog in charge (its
		// retry sends the failed calls again, its restart leaves this scene).
		GameAPI api = MonoBehaviourSingleton<GameAPI>.Instance;
		System.Action<GameAPI.OnCallback>[] batch =
		{
			c => api.Player_Me(c, true),
			c => api.Player_Query_Quartz(c, true),
			c => api.Player_Unit(c, true),
			c => api.Player_Party(c, true),
			c => api.Player_Item(c, true),
			c => api.Player_Stage(c, true),
			c => api.Player_Vip_Status(c, true),
			c => api.Player_Guardian(c, true),
			c => api.House_Get_Me_House(c, true),
			c => api.Explore_Get_Explore_List(c, true),
			c => api.Cave_Current(c, true),
			c => api.Event_Get_Push_At(c, true),
			c => api.Event_Pvp_Info(c, true),
		};
		int left = batch.Length;
		api.SetStart();
		foreach (System.Action<GameAPI.OnCallback> call in batch)
		{
			call((isSuccess, errorCode, userData) => left -= isSuccess ? 1 : 0);
		}
		api.Execute();
		yield return new WaitUntil(() => left == 0);

		MonoBehaviourSingleton<GameManager>.Instance.LoadScenes("Menu");
	}
}
