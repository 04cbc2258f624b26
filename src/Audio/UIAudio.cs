/*
 * Plays interface sounds: AudioClipData pairs a clip with a volume, 1 by default. The UIAudio
 * singleton plays such a clip once through an AudioSource it adds to itself in Awake, before the
 * base Awake runs.
 */
using UnityEngine;
using LB_Utility.Singletons;

namespace ELLEDEX.Audio
{
	public class AudioClipData
	{
		public AudioClip m_audioClip;
		public float m_fVolume;

		public AudioClipData( AudioClip _audioClip, float _fVolume = 1f )
		{
			m_audioClip = _audioClip;
			m_fVolume = _fVolume;
		}
	}

	public class UIAudio : MonoBehaviourSingleton<UIAudio>
	{
		private AudioSource m_audioSource = null;

		protected override void Awake()
		{
			m_audioSource = gameObject.AddComponent<AudioSource>();

			base.Awake();
		}

		public static void PlayOneShot( AudioClipData _clipData )
		{
			Instance.m_audioSource.PlayOneShot( _clipData.m_audioClip, _clipData.m_fVolume );
		}
	}
}
