using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRo;
using Spine.Unity;

/// <summary>
/// Character, background and UI art from the asset bundles. The bundles are encrypted and are
/// not part of this build: Init does nothing, nothing is ever downloaded, and each
/// loader gives the target a blank texture named by the asset's path, activates the target and
/// calls back on the next frame, as a bundle load would.
/// </summary>
public class AssetBundleManager : MonoBehaviourSingleton<AssetBundleManager>
{
	public delegate void UpdateCheckDelegate(float totalSize);
	public delegate void DownloadProgressDelegate(float completedSize, float totalSize, float speed);

	private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

	/// <summary>
	/// Would set the bundle version, key and IV; nothing is downloaded or decrypted in this build.
	/// </summary>
	public void Init(string key, string iv, string version)
	{
	}

	/// <summary>
	/// Reports the bytes still to download for this version: none in this build.
	/// </summary>
	public void CheckUpdate(UpdateCheckDelegate callback, object userData)
	{
		if (callback != null)
		{
			callback(0f);
		}
	}

	/// <summary>
	/// Downloads what CheckUpdate reported; with nothing to download it reports completion at
	/// once (completed = total = 0).
	/// </summary>
	public void DownloadUpdate(DownloadProgressDelegate callback)
	{
		if (callback != null)
		{
			callback(0f, 0f, 0f);
		}
	}

	public void LoadCharacter(string unitId, RawImage target, UnityAction onDone = null)
	{
		StartCoroutine(LoadTexture("character/" + unitId, target, onDone));
	}

	public void LoadCharacterName(string unitId, RawImage target, UnityAction onDone)
	{
		StartCoroutine(LoadTexture("character_name/" + unitId, target, onDone));
	}

	public void LoadCharacterHead(string modelId, RawImage target, UnityAction onDone)
	{
		StartCoroutine(LoadTexture("character_head/" + modelId, target, onDone));
	}

	public void LoadGuardian(string guardianId, RawImage target, UnityAction onDone)
	{
		StartCoroutine(LoadTexture("guardian/" + guardianId, target, onDone));
	}

	public void LoadBackground(string name, RawImage target, UnityAction onDone)
	{
		StartCoroutine(LoadTexture("background/" + name, target, onDone));
	}

	public void LoadUI(string textureName, RawImage target, UnityAction onDone)
	{
		StartCoroutine(LoadTexture("ui/" + textureName, target, onDone));
	}

	/// <summary>
	/// Activates the Spine view; the caller initialises it in the callback.
	/// </summary>
	public void LoadCharacterSpine(string charId, SkeletonGraphic target, UnityAction onDone)
	{
		StartCoroutine(LoadSpine(target, onDone));
	}

	/// <summary>
	/// A Spine comes a frame after a texture asked for at the same time (its skeleton data, then
	/// its atlas), so a screen that waits for its textures is shown by then.
	/// </summary>
	private IEnumerator LoadSpine(SkeletonGraphic target, UnityAction onDone)
	{
		yield return null;
		yield return null;
		if (target != null)
		{
			Deliver(target.gameObject, onDone);
		}
	}

	/// <summary>
	/// Hands over a new instance of the effect prefab at path; the caller reparents it.
	/// </summary>
	public void LoadParticleEffectByPath(string path, UnityAction<GameObject> onLoaded)
	{
		StartCoroutine(LoadEffect(path, onLoaded));
	}

	private IEnumerator LoadEffect(string path, UnityAction<GameObject> onLoaded)
	{
		yield return null;
		GameObject prefab = Resources.Load<GameObject>(path);
		GameObject effect = prefab != null ? Instantiate(prefab) : new GameObject(path);
		effect.name = path.Substring(path.LastIndexOf('/') + 1);
		if (onLoaded != null)
		{
			onLoaded(effect);
		}
	}

	private IEnumerator LoadTexture(string path, RawImage target, UnityAction onDone)
	{
		yield return null;
		if (target == null)
		{
			yield break;
		}
		Texture texture;
		if (!m_Textures.TryGetValue(path, out texture) || texture == null)
		{
			texture = new Texture2D(1, 1);
			texture.name = path;
			m_Textures[path] = texture;
		}
		target.texture = texture;
		Deliver(target.gameObject, onDone);
	}

	private static void Deliver(GameObject target, UnityAction onDone)
	{
		target.SetActive(true);
		if (onDone != null)
		{
			onDone();
		}
	}
}
