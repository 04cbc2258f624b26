/*
 * Loads scenes through AssetReferences. AssetReferenceSceneAsset hands its string to the base
 * constructor. LoadScene adds a scene additively by its AssetGUID, while LoadStartGameScene loads
 * StartGame in single mode, replacing the loaded scenes.
 */
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using LB_Utility.Singletons;

namespace ELLEDEX.SceneManagement
{
	public class AssetReferenceSceneAsset : AssetReference
	{
		public AssetReferenceSceneAsset( string _strSceneName ) : base( _strSceneName )
		{
		}
	}

	public class UnitySceneManager : MonoBehaviourSingleton<UnitySceneManager>
	{
		private AssetReferenceSceneAsset m_startGameScene = new AssetReferenceSceneAsset( "StartGame" );

		public static void LoadScene( AssetReferenceSceneAsset _scene )
		{
			SceneManager.LoadScene( _scene.AssetGUID, LoadSceneMode.Additive );
		}

		public void LoadStartGameScene()
		{
			SceneManager.LoadScene( m_startGameScene.AssetGUID );
		}
	}
}
