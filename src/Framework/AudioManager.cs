using System.Collections;
using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Background music, sound effects and voices. The on/off settings live in ObscuredPrefs "BGM"
/// and "Effect" (on by default). This build has no audio device: the manager keeps what would
/// play (clip, volume, last effect and voice) and outputs nothing.
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
	private const string BGM_KEY = "BGM";
	private const string EFFECT_KEY = "Effect";
	private const float FADE_TIME = 1f;

	private AudioClip m_BGMClip;
	private float m_BGMVolume;
	private string m_LastEffect;
	private string m_Voice;

	/// <summary>
	/// What would be heard now: the music clip and its volume, the last effect, the voice.
	/// </summary>
	public AudioClip BGMClip { get { return m_BGMClip; } }
	public float BGMVolume { get { return m_BGMVolume; } }
	public string LastEffect { get { return m_LastEffect; } }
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
		StopAllCoroutines();
		m_BGMVolume = on && m_BGMClip != null ? 1f : 0f;
	}

	public void EnableEffect(bool on)
	{
		ObscuredPrefs.SetBool(EFFECT_KEY, on);
		if (!on)
		{
			m_LastEffect = null;
			m_Voice = null;
		}
	}

	/// <summary>
	/// Starts clip at volume 0 and raises it to 1 over a second (silent while BGM is off).
	/// </summary>
	public void PlayBGMFadeIn(AudioClip clip)
	{
		m_BGMClip = clip;
		StopAllCoroutines();
		m_BGMVolume = 0f;
		if (IsBGMOn && clip != null)
		{
			StartCoroutine(FadeIn());
		}
	}

	private IEnumerator FadeIn()
	{
		while (m_BGMVolume < 1f)
		{
			yield return null;
			m_BGMVolume = System.Math.Min(1f, m_BGMVolume + Time.deltaTime / FADE_TIME);
		}
	}

	public void PlayEffect(string seName)
	{
		if (IsEffectOn)
		{
			m_LastEffect = seName;
		}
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
