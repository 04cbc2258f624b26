/*
 * Screen that shows a character's name above one text line per lifetime stat.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ELLEDEX.UI.Core;

namespace ELLEDEX.UI.Miscellaneous.LifetimeStats
{
	public class LifetimeStatsUI : UIScreenBase
	{
		[SerializeField]
		private TextMeshProUGUI m_txtCharacterName = null;

		[SerializeField]
		private TextMeshProUGUI m_txtStatValues = null;

		public void LoadStatValues( Dictionary<string, float> _dictStats, string _strCharacterName )
		{
			m_txtCharacterName.text = _strCharacterName;

			// Lines follow the dictionary's order with no trailing newline: Kills 12 and Deaths 3
			// give "Kills: 12" and "Deaths: 3" on two lines.
			List<string> listLines = new List<string>();
			foreach( KeyValuePair<string, float> stat in _dictStats )
			{
				listLines.Add( stat.Key + ": " + stat.Value );
			}

			m_txtStatValues.text = string.Join( "\n", listLines );
		}
	}
}
