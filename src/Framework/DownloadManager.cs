using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Downloads of the master/translation tables and of banner pictures. A table is stored as text
/// in ObscuredPrefs under its file name (the last segment of the url, e.g.
/// "Master_Data_Sometimes.txt"); progress goes to the caller and to SingleProgress.
/// </summary>
public class DownloadManager : MonoBehaviourSingleton<DownloadManager>
{
	public delegate void ProgressDelegate(double downloaded, double max);

	private double m_SingleProgress;

	/// <summary>
	/// 0..1 of the file being downloaded now.
	/// </summary>
	public double SingleProgress
	{
		get { return m_SingleProgress; }
	}

	public void DownLoadMasterDataFromUrl(string url, double size, string key, UnityAction onComplete, ProgressDelegate onProgress)
	{
		StartCoroutine(DownloadTable(url, size, onComplete, onProgress));
	}

	/// <summary>
	/// On failure the title screen is asked to restart the download (Title_Main.RestartDownload);
	/// elsewhere a restart dialog is shown.
	/// </summary>
	private IEnumerator DownloadTable(string url, double size, UnityAction onComplete, ProgressDelegate onProgress)
	{
		m_SingleProgress = 0;
		using (UnityWebRequest request = UnityWebRequest.Get(url))
		{
			UnityWebRequestAsyncOperation operation = request.SendWebRequest();
			while (!operation.isDone)
			{
				ReportProgress(request.downloadProgress, size, onProgress);
				yield return null;
			}
			if (request.result != UnityWebRequest.Result.Success)
			{
				Debug.LogWarning("Download failed: " + url + " " + request.error);
				m_SingleProgress = 0;
				Title_Main title = PanelManager.Instance.CurrentPanel as Title_Main;
				if (title != null)
				{
					title.RestartDownload();
				}
				else
				{
					PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("040000012"), MessageType.RestartGame);
				}
				yield break;
			}
			ObscuredPrefs.SetString(FileName(url), request.downloadHandler.text);
			ReportProgress(1f, size, onProgress);
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	private void ReportProgress(float fraction, double size, ProgressDelegate onProgress)
	{
		m_SingleProgress = fraction;
		if (onProgress != null)
		{
			onProgress(size * fraction, size);
		}
	}

	/// <summary>
	/// Shows the picture at url in target: a sprite named after the url, set once the picture
	/// has been fetched (or has failed), then onFinished.
	/// </summary>
	public void DownloadPictureAsSpriteFromUrl(string url, Image target, UnityAction onFinished)
	{
		StartCoroutine(DownloadPicture(url, target, onFinished));
	}

	private IEnumerator DownloadPicture(string url, Image target, UnityAction onFinished)
	{
		using (UnityWebRequest request = UnityWebRequest.Get(url))
		{
			yield return request.SendWebRequest();
			if (request.result != UnityWebRequest.Result.Success)
			{
				Debug.LogWarning("Picture download failed: " + url + " " + request.error);
			}
		}
		if (target != null)
		{
			target.sprite = SpriteManager.Instance.LoadSprite(url);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}

	private static string FileName(string url)
	{
		string path = url;
		int query = path.IndexOfAny(new char[] { '?', '#' });
		if (query >= 0)
		{
			path = path.Substring(0, query);
		}
		return path.Substring(path.LastIndexOf('/') + 1);
	}
}
