using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Background music, sound effects and voices. The on/off settings live in ObscuredPrefs "BGM"
/// and "Effect" (on by default). This build has no audio device: the manager keeps the voice
/// that would play and outputs nothing.
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
	private const string BGM_KEY = "BGM";
	private const string EFFECT_KEY = "Effect";

	private string m_Voice;

	/// <summary>
	/// The voice that would be heard now.
	/// </summary>
	public string Voice { get { return m_Voice; } }

	public bool IsBGMOn
	{
		get { return ObscuredPrefs.GetBool(BGM_KEY, true); }
	}

	public bool IsEffectOn
	{
		get { return ObscuredPrefs.GetBool(EFFECT_KEY, true); }
	}

	public void EnableBGM(bool on)
	{
		ObscuredPrefs.SetBool(BGM_KEY, on);
	}

	public void EnableEffect(bool on)
	{
		ObscuredPrefs.SetBool(EFFECT_KEY, on);
		if (!on)
		{
			m_Voice = null;
		}
	}

	public void PlayBGMFadeIn(AudioClip clip)
	{
	}

	public void PlayEffect(string seName)
	{
	}

	/// <summary>
	/// A voice replaces the one playing; voices follow the effect setting.
	/// </summary>
	public void PlayVoice(string voiceName)
	{
		m_Voice = IsEffectOn ? voiceName : null;
	}

	public void StopVoice()
	{
		m_Voice = null;
	}
}
