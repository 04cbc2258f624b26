/*
 * Runs the title screen that precedes the main menu. On first boot it plays the intro music and
 * waits for any player's start press, then plays the logo and background animations while
 * cross-fading to the main theme, and hands over to MainMenuUI. Coming from another game state
 * skips all of that: the main theme starts and MainMenuUI shows itself. Setup waits for the
 * persistent managers to initialize, and the game state seen in Awake picks the path.
 */
using UnityEngine;
using Rewired;
using ELLEDEX.Audio;
using ELLEDEX.GameState;
using ELLEDEX.UI.Core;
using LB_Utility.Unity;
using LB_Utility.Singletons;

namespace ELLEDEX.UI.MainMenu
{
	public class GameStartUI : UIScreenBase
	{
		[SerializeField]
		private MainMenuUI m_mainMenuUI              = null;

		[SerializeField]
		private GameObject m_goInput                 = null;

		[SerializeField, ActionIdProperty(typeof(RewiredConsts.Actions))]
		private int m_iStartInputAction              = 0;

		[Header("Animation")]
		[SerializeField]
		private Animation m_animLogo                 = null;

		[SerializeField]
		private Animation m_animBackground           = null;

		[Header("Audio")]
		[SerializeField]
		private AudioSource m_audioSourceIntro       = null;

		[SerializeField]
		private AudioSource m_audioSourceMainTheme   = null;

		[SerializeField]
		private float       m_fAudioCrossFadeTime    = 1f;

		[SerializeField]
		private AnimationCurve m_audioCurveIntro     = null;

		[SerializeField]
		private AnimationCurve m_audioCurveMainTheme = null;

		[SerializeField]
		private AudioClipData m_inputSfx             = null;

		GameStateManager.GameState m_eLastGameState  = GameStateManager.GameState.Initialization;

		protected override void Awake()
		{
			base.Awake();

			// The previous state is captured before switching to MainMenu; Initialization means
			// first boot and enables the intro.
			m_eLastGameState = GameStateManager.eGameState;
			GameStateManager.SetGameState( GameStateManager.GameState.MainMenu );
			
			OrderedInitializer<PersistentManagersInitializer>.AddInitializedListener( Initialize );
		}

		private void Initialize()
		{
			// bSkipIntro doubles as MainMenuUI's show flag: skipping shows the main menu at once,
			// otherwise it waits for the start transition.
			bool bSkipIntro = m_eLastGameState != GameStateManager.GameState.Initialization;

			if( !bSkipIntro )
			{
				Show();
				m_audioSourceIntro.Play();
			}
			else
			{
				m_audioSourceMainTheme.Play();
			}

			m_mainMenuUI.Initialize( bSkipIntro );
		}

		protected override void OnShowInternal()
		{
			UIManager.Instance.AddActiveInputReceiver( this );
		}

		public override bool bHandleUiInput( Player _reUiPlayer )
		{
			// Every Rewired player is polled, not only the UI player, so any controller can start;
			// the first press found is consumed.
			for( int i = 0; i < ReInput.players.playerCount; i++ )
			{
				Player player = ReInput.players.GetPlayer( i );
				if( player.GetButtonDown( m_iStartInputAction ) )
				{
					OnInputGiven();
					return true;
				}
			}

			return false;
		}

		private void OnInputGiven()
		{
			UIAudio.PlayOneShot( m_inputSfx );

			m_goInput.SetActive( false );

			EnterMainMenu();
		}

		private void EnterMainMenu()
		{
			// The receiver is removed first so further presses during the transition are not
			// handled.
			UIManager.Instance.RemoveActiveInputReceiver( this );

			StartCoroutine( coroTransition() );
			StartCoroutine( coroCrossFadeMusic() );
		}

		private System.Collections.IEnumerator coroTransition()
		{
			m_mainMenuUI.OnGameStartTransitionBegin();

			m_animBackground.Play();
			m_animLogo.Play();

			// Waits until both animations have stopped before hiding and finishing the handoff.
			while( m_animLogo.isPlaying || m_animBackground.isPlaying )
			{
				yield return null;
			}

			Hide();

			m_mainMenuUI.OnGameStartTransitionFinish();
		}

		private System.Collections.IEnumerator coroCrossFadeMusic()
		{
			float fTime = 0f;
			// The main theme's current volume is taken as its target before it restarts from
			// silence.
			float fIntroStartVolume = m_audioSourceIntro.volume;
			float fMainThemeTargetVolume = m_audioSourceMainTheme.volume;

			m_audioSourceMainTheme.volume = 0f;
			m_audioSourceMainTheme.Play();

			while( fTime < m_fAudioCrossFadeTime )
			{
				// Unscaled time keeps the fade running regardless of time scale. Example: 0.5s
				// into a 1s fade gives 0.5, which each curve maps to a lerp factor; 0 keeps the
				// intro at its start volume and the theme silent, 1 mutes the intro and reaches
				// the target.
				fTime += Time.unscaledDeltaTime;
				float fNormalizedTime = fTime / m_fAudioCrossFadeTime;

				m_audioSourceIntro.volume = Mathf.Lerp( fIntroStartVolume, 0f, m_audioCurveIntro.Evaluate( fNormalizedTime ) );
				m_audioSourceMainTheme.volume = Mathf.Lerp( 0f, fMainThemeTargetVolume, m_audioCurveMainTheme.Evaluate( fNormalizedTime ) );

				yield return null;
			}

			// The intro stops only after the loop ends, at whatever volume its curve left it.
			m_audioSourceIntro.Stop();
		}
	}
}
