// Stand-in for Unity's UI package and TextMeshPro: buttons, images and texts. A set image or text is printed.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			private Action m_onClick;

			public void AddListener( Action _onClick ) { m_onClick += _onClick; }

			public void Invoke() { m_onClick?.Invoke(); }
		}
	}

	public class Image : MonoBehaviour
	{
		private Sprite m_sprite;

		public Sprite sprite
		{
			get { return m_sprite; }
			set { m_sprite = value; Debug.Log( gameObject.name + ": " + value?.name ); }
		}
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : MonoBehaviour
	{
		private string m_strText;

		public string text
		{
			get { return m_strText; }
			set { m_strText = value; Debug.Log( gameObject.name + ": " + value ); }
		}
	}
}
