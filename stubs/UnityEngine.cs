// Stand-in for the Unity engine: objects, components and their life cycle, the frame loop, coroutines, animation,
// audio and scene loading, as far as the game's scripts call them. What a person would see or hear is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }

	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute( string _strHeader ) { }
	}

	public sealed class SpaceAttribute : Attribute { }

	public struct Vector2
	{
		public float x, y;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float _fX, float _fY, float _fZ ) { x = _fX; y = _fY; z = _fZ; }
	}

	public static class Mathf
	{
		public static float Lerp( float _fFrom, float _fTo, float _fTime )
		{
			return _fFrom + ( _fTo - _fFrom ) * Math.Clamp( _fTime, 0f, 1f );
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float unscaledDeltaTime;
	}

	public static class Debug
	{
		public static void Log( object _message ) { Console.WriteLine( _message ); }
	}

	public static class Application
	{
		public static string persistentDataPath;
		public static bool hasQuit;

		public static void Quit()
		{
			Debug.Log( "quit" );
			hasQuit = true;
			GameObject.DestroyAll( true );
		}

		public static void OpenURL( string _strUrl ) { Debug.Log( "open " + _strUrl ); }

		// The host's frame step; the real engine keeps its loop to itself.
		public static void RunFrame( float _fDeltaTime )
		{
			Time.deltaTime = Time.unscaledDeltaTime = _fDeltaTime;
			MonoBehaviour.RunFrame();
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// The target is cast to GameObject, so a component throws here, whereas Unity also accepts
		/// a component and keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad( Object _target ) { ( (GameObject)_target ).m_bKeepOnLoad = true; }
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_listAll = new List<GameObject>();
		internal static bool s_bLoading = false;

		internal readonly List<Component> m_listComponents = new List<Component>();
		internal bool m_bKeepOnLoad = false;
		private bool m_bActive = true;

		public GameObject( string _strName )
		{
			name = _strName;
			s_listAll.Add( this );
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }

		public bool activeSelf { get { return m_bActive; } }

		public bool activeInHierarchy { get { return m_bActive && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }

		/// <summary>
		/// Activation here only wakes pending behaviours; Unity also calls OnEnable and OnDisable,
		/// which this stub never calls.
		/// </summary>
		public void SetActive( bool _bActive )
		{
			if( m_bActive == _bActive )
			{
				return;
			}

			m_bActive = _bActive;
			if( !s_bLoading )
			{
				Debug.Log( name + ( _bActive ? " shown" : " hidden" ) );
			}

			if( _bActive )
			{
				MonoBehaviour.WakePending( this );
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_listComponents.Add( component );
			MonoBehaviour.OnAdded( component as MonoBehaviour );
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_listComponents.Find( _component => _component is T );
		}

		public static GameObject Find( string _strName )
		{
			return s_listAll.Find( _go => _go.name == _strName && _go.activeInHierarchy );
		}

		internal bool bIsUnder( GameObject _goAncestor )
		{
			return this == _goAncestor || ( transform.parent != null && transform.parent.gameObject.bIsUnder( _goAncestor ) );
		}

		internal static void DestroyAll( bool _bWithKept )
		{
			foreach( GameObject go in s_listAll.ToArray() )
			{
				if( _bWithKept || !s_listAll.Exists( _goKept => _goKept.m_bKeepOnLoad && go.bIsUnder( _goKept ) ) )
				{
					s_listAll.Remove( go );
					go.m_listComponents.ForEach( _component => MonoBehaviour.OnDestroyed( _component as MonoBehaviour ) );
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 position;
		public Vector3 localEulerAngles;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		private static readonly List<MonoBehaviour> s_listPending = new List<MonoBehaviour>();
		private static readonly List<(MonoBehaviour, IEnumerator)> s_listCoroutines = new List<(MonoBehaviour, IEnumerator)>();

		private bool m_bAwake = false;
		private bool m_bDestroyed = false;

		/// <summary>
		/// Each later step runs once per frame whatever the routine yields, whereas Unity honours
		/// yield instructions such as WaitForSeconds.
		/// </summary>
		public void StartCoroutine( IEnumerator _routine )
		{
			if( _routine.MoveNext() )
			{
				s_listCoroutines.Add( ( this, _routine ) );
			}
		}

		// Awake runs once the object is active in the hierarchy, and not while a scene is still being built.
		internal static void OnAdded( MonoBehaviour _behaviour )
		{
			if( _behaviour == null )
			{
				return;
			}

			s_listPending.Add( _behaviour );
			if( !GameObject.s_bLoading && _behaviour.gameObject.activeInHierarchy )
			{
				_behaviour.Wake();
			}
		}

		// Null wakes the loaded scene; an object, what its activation brings into the hierarchy.
		internal static void WakePending( GameObject _goActivated )
		{
			MonoBehaviour behaviour;
			while( !GameObject.s_bLoading && ( behaviour = s_listPending.Find( _pending => _pending.gameObject.activeInHierarchy && ( _goActivated == null || _pending.gameObject.bIsUnder( _goActivated ) ) ) ) != null )
			{
				behaviour.Wake();
			}
		}

		private void Wake()
		{
			s_listPending.Remove( this );
			m_bAwake = true;
			Call( "Awake" );
		}

		internal static void OnDestroyed( MonoBehaviour _behaviour )
		{
			if( _behaviour == null || _behaviour.m_bDestroyed )
			{
				return;
			}

			_behaviour.m_bDestroyed = true;
			s_listPending.Remove( _behaviour );
			if( _behaviour.m_bAwake )
			{
				_behaviour.Call( "OnDestroy" );
			}
		}

		/// <summary>
		/// Only Update and coroutines run here; Unity also calls Start before a behaviour's first
		/// Update and LateUpdate after it, and this stub calls neither.
		/// </summary>
		internal static void RunFrame()
		{
			foreach( GameObject go in GameObject.s_listAll.ToArray() )
			{
				foreach( Component component in go.m_listComponents.ToArray() )
				{
					if( component is MonoBehaviour behaviour && behaviour.m_bAwake && !behaviour.m_bDestroyed && behaviour.enabled && go.activeInHierarchy )
					{
						behaviour.Call( "Update" );
					}
				}
			}

			foreach( (MonoBehaviour, IEnumerator) coroutine in s_listCoroutines.ToArray() )
			{
				if( coroutine.Item1.m_bDestroyed || !coroutine.Item2.MoveNext() )
				{
					s_listCoroutines.Remove( coroutine );
				}
			}
		}

		private void Call( string _strMethod )
		{
			for( Type type = GetType(); type != typeof( MonoBehaviour ); type = type.BaseType )
			{
				MethodInfo method = type.GetMethod( _strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				if( method != null )
				{
					method.Invoke( this, null );
					return;
				}
			}
		}
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		public void Play() { Debug.Log( gameObject.name + " plays " + clip.name ); }

		public void Stop() { Debug.Log( gameObject.name + " stops" ); }

		public void PlayOneShot( AudioClip _clip, float _fVolumeScale = 1f ) { Debug.Log( gameObject.name + " plays " + _clip.name ); }
	}

	public class Animation : MonoBehaviour
	{
		public float length = 1f;
		private float m_fTimeLeft = 0f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			m_fTimeLeft = length;
			Debug.Log( gameObject.name + " plays" );
		}

		public void Stop()
		{
			isPlaying = false;
			Debug.Log( gameObject.name + " stops" );
		}

		private void Update()
		{
			m_fTimeLeft -= Time.deltaTime;
			isPlaying = isPlaying && m_fTimeLeft > 0f;
		}
	}

	public class AnimationCurve
	{
		private float m_fTimeStart, m_fValueStart, m_fTimeEnd, m_fValueEnd;

		public static AnimationCurve Linear( float _fTimeStart, float _fValueStart, float _fTimeEnd, float _fValueEnd )
		{
			return new AnimationCurve { m_fTimeStart = _fTimeStart, m_fValueStart = _fValueStart, m_fTimeEnd = _fTimeEnd, m_fValueEnd = _fValueEnd };
		}

		public float Evaluate( float _fTime )
		{
			return Mathf.Lerp( m_fValueStart, m_fValueEnd, ( _fTime - m_fTimeStart ) / ( m_fTimeEnd - m_fTimeStart ) );
		}
	}

	public class Camera : MonoBehaviour
	{
		// A plain projection: the world's x and y are the screen's.
		public Vector3 WorldToScreenPoint( Vector3 _vPosition ) { return _vPosition; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		// The host builds the scene's objects here; they wake once it returns.
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>
		/// The old scene is destroyed and the new one built and woken before this returns, whereas
		/// Unity loads the scene in the next frame.
		/// </summary>
		public static void LoadScene( string _strSceneName, LoadSceneMode _eMode = LoadSceneMode.Single )
		{
			if( _eMode == LoadSceneMode.Single )
			{
				GameObject.DestroyAll( false );
			}

			GameObject.s_bLoading = true;
			sceneLoaded?.Invoke( new Scene { name = _strSceneName }, _eMode );
			GameObject.s_bLoading = false;

			Debug.Log( "scene " + _strSceneName + " loaded" );
			MonoBehaviour.WakePending( null );
		}
	}
}
