/*
 * Keeps a stack of controller map rule sets and, after every push or pop, enables input for all
 * players unless the top entry is MainMenuLoading.
 */
using System.Collections.Generic;
using Rewired;
using LB_Utility.Singletons;

namespace ELLEDEX.InputUtils
{
	public enum ControllerMapRuleSet { MainMenu, MainMenuLoading }

	public class RewiredControllerManager : MonoBehaviourSingleton<RewiredControllerManager>
	{
		private readonly List<ControllerMapRuleSet> m_listRuleSets = new List<ControllerMapRuleSet>();

		public void PushControllerMapRuleSetAllPlayers( ControllerMapRuleSet _eRuleSet )
		{
			m_listRuleSets.Add( _eRuleSet );
			ApplyRuleSetAllPlayers();
		}

		public void PopControllerMapRuleSetAllPlayers( ControllerMapRuleSet _eRuleSet )
		{
			// Removes the latest matching entry, which need not be the top; a rule set that is not
			// in the list removes nothing, yet the state is still reapplied.
			int iIndex = m_listRuleSets.LastIndexOf( _eRuleSet );
			if( iIndex >= 0 )
			{
				m_listRuleSets.RemoveAt( iIndex );
			}

			ApplyRuleSetAllPlayers();
		}

		private void ApplyRuleSetAllPlayers()
		{
			// An empty stack enables input; pushing MainMenuLoading and then MainMenu leaves
			// MainMenu on top, so input is on.
			bool bInputEnabled = m_listRuleSets.Count == 0 || m_listRuleSets[m_listRuleSets.Count - 1] != ControllerMapRuleSet.MainMenuLoading;
			for( int i = 0; i < ReInput.players.playerCount; i++ )
			{
				ReInput.players.GetPlayer( i ).isPlaying = bInputEnabled;
			}
		}
	}
}
