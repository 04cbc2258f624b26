// Stand-in for the Rewired input library: two players whose button presses and pointer the host feeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed class ActionIdPropertyAttribute : Attribute
	{
		public ActionIdPropertyAttribute( Type _actionsType ) { }
	}

	public static class ReInput
	{
		public static PlayerHelper players { get; } = new PlayerHelper();

		public sealed class PlayerHelper
		{
			private readonly Player[] m_arPlayers = { new Player(), new Player() };

			public int playerCount { get { return m_arPlayers.Length; } }

			public Player GetPlayer( int _iPlayer ) { return m_arPlayers[_iPlayer]; }
		}
	}

	public class Player
	{
		private readonly HashSet<int> m_setButtonsDown = new HashSet<int>();

		// No input reaches the game while false.
		public bool isPlaying = true;

		public bool GetButtonDown( int _iAction ) { return isPlaying && m_setButtonsDown.Contains( _iAction ); }

		public float GetAxis( int _iAction ) { return GetButtonDown( _iAction ) ? 1f : 0f; }

		// The host's part: a press lasts one frame.
		public void PressButton( int _iAction ) { m_setButtonsDown.Add( _iAction ); }

		public void ReleaseButtons() { m_setButtonsDown.Clear(); }
	}

	public class PlayerMouse
	{
		public Vector2 screenPosition;
	}
}
