using UnityEngine;
using ElneRo;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Background music, sound effects and voices. The on/off settings live in ObscuredPrefs "BGM"
/// and "Effect" (on by default). Music and effects play through two AudioSources on the manager's
/// object (the music one muted while the music is off); the manager keeps the voice that would play.
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
	private const string BGM_KEY = "BGM";
	private const string EFFECT_KEY = "Effect";

	private string m_Voice;
	private AudioSource m_BGM;
	private AudioSource m_Effect;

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

	protected override void OnAwake()
	{
		m_BGM = gameObject.AddComponent<AudioSource>();
		m_Effect = gameObject.AddComponent<AudioSource>();
	}

	public void EnableBGM(bool on)
	{
		ObscuredPrefs.SetBool(BGM_KEY, on);
		m_BGM.mute = !on;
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
		m_BGM.clip = clip;
		m_BGM.Play();
	}

	public void PlayEffect(string seName)
	{
		if (IsEffectOn)
		{
			m_Effect.clip = Resources.Load<AudioClip>(seName);
			m_Effect.Play();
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
