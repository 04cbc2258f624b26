using System.Collections;
using UnityEngine;
using LB_Utility.Unity;
using ELLEDEX.Audio;
using ELLEDEX.InputUtils;
using ELLEDEX.LoadingScreenSystem;
using ELLEDEX.SaveLoad;
using ELLEDEX.SceneManagement;
using ELLEDEX.StatTrackingSystem;
using ELLEDEX.UI.Core;

namespace ELLEDEX.GameState
{
	/// <summary>Creates the managers that are kept across scene loads, once, then reports initialized.</summary>
	public class PersistentManagersInitializer : OrderedInitializer<PersistentManagersInitializer>
	{
		private void Awake()
		{
			if( UIManager.Instance == null )
			{
				CreateManager<UIManager>();
				CreateManager<UIAudio>();
				CreateManager<SaveLoadManager>();
				CreateManager<StatTracker>();
				CreateManager<RewiredControllerManager>();
				CreateManager<UnitySceneManager>();
				CreateManager<LoadingScreen>();
			}

			StartCoroutine( coroInitialize() );
		}

		private IEnumerator coroInitialize()
		{
			// One frame passes so that the scene's other objects have woken first.
			yield return null;

			SetInitialized();
		}

		private static void CreateManager<T>() where T : Component, new()
		{
			GameObject goManager = new GameObject( typeof( T ).Name );
			DontDestroyOnLoad( goManager );
			goManager.AddComponent<T>();
		}
	}
}
