/*
 * Shows a selected character's saved progression in the library menu: an icon for new, hub or
 * dungeon state, the current story act text, and whether the lifetime stats button appears.
 * SetCharacter hides the panel and clears cached progression and lifetime stats. It then asks the
 * save manager to load that character's progression, with LoadProgressionData as the callback that
 * fills the widgets and shows the panel again. Awake must build the act lookup before that
 * callback reads it.
 */
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using TMPro;
using System.Collections.Generic;
using LB_Utility.Singletons;

using ELLEDEX.StatTrackingSystem;
using ELLEDEX.SaveLoad;

using ELLEDEX.UI.Core.CustomControls;

namespace ELLEDEX.UI.MainMenu.CharacterLibrary
{
    public class CharacterProgressionInfoDisplay : MonoBehaviour
    {
        #region Fields

        [SerializeField] private UnityEngine.UI.Image m_imgIcon;
        [SerializeField] private TextMeshProUGUI m_txtStoryAct;
        [SerializeField] private UIButton m_lifetimeStatsButton;

        [Space]

        [SerializeField] private AssetReference[] m_arStoryActs;

        [Space]

        [SerializeField] private LocalizedString m_newText;
        [SerializeField] private LocalizedString m_act1Text;
        [SerializeField] private LocalizedString m_act2Text;
        [SerializeField] private LocalizedString m_act3Text;
        [SerializeField] private LocalizedString m_epilogueText;

        [Space]

        [SerializeField] private Sprite m_newIcon;
        [SerializeField] private Sprite m_hubIcon;
        [SerializeField] private Sprite m_dungeonIcon;


        /// <summary>
        /// Maps each story act asset's GUID to its localized name. CreateActTextMap fills it from
        /// the first four entries of m_arStoryActs, so that array needs at least four elements or
        /// Awake throws.
        /// </summary>
        private Dictionary<string, LocalizedString> m_dictStoryActTexts;

        #endregion
        #region Properties

        /// <summary>
        /// Returned as a UIButton, whose pointer events the library menu subscribes to.
        /// </summary>
        public UIButton LifetimeStatsButton
        {
            get
            {
                return m_lifetimeStatsButton;
            }
        }

        #endregion


        private void OnDestroy()
        {
            // Stats are disposed only when the panel is active, because LoadProgressionData loads
            // them just before activating the panel.
            if (gameObject.activeSelf)
                StatTracker.Instance?.DisposeLifetimeStats();
        }

        private void Awake()
        {
            CreateActTextMap();
        }


        private void CreateActTextMap()
        {
            m_dictStoryActTexts = new Dictionary<string, LocalizedString>();

            m_dictStoryActTexts[m_arStoryActs[0].AssetGUID] = m_act1Text;
            m_dictStoryActTexts[m_arStoryActs[1].AssetGUID] = m_act2Text;
            m_dictStoryActTexts[m_arStoryActs[2].AssetGUID] = m_act3Text;
            m_dictStoryActTexts[m_arStoryActs[3].AssetGUID] = m_epilogueText;
        }

        /// <summary>
        /// Sets info for passed character name
        /// </summary>
        public void SetCharacter(string _strCharacterName)
        {
            if (gameObject.activeSelf)
                StatTracker.Instance?.DisposeLifetimeStats();
            // The panel stays hidden until the load callback finishes, so a null or empty name
            // leaves it hidden.
            gameObject.SetActive(false);

            if (string.IsNullOrEmpty(_strCharacterName))
                return;

            StatTracker.Instance?.DisposeLifetimeStats();

            // Clears the previous character's cached progression so the key checks in
            // LoadProgressionData see only the newly loaded save.
            SaveLoadManager.RemoveProgressionFromCache();

            MonoBehaviourSingleton<SaveLoadManager>.Instance.LoadProgressionSaveDataIntoCache(_strCharacterName, LoadProgressionData);
        }

        private void LoadProgressionData()
        {
            // Lifetime stats are loaded for every character, new or not, and are disposed later by
            // SetCharacter or OnDestroy.
            StatTracker.Instance.LoadLifetimeStats();

            // New character
            if (SaveLoadManager.bAnyProgressionKeyExists() == false)
                SetNewCharacterData();

            else
            {
                // A DungeonRunSaveData key selects the dungeon icon; any other saved progression
                // shows the hub icon.
                bool bIsDungeonRunSave = SaveLoadManager.bProgressionKeyExists("DungeonRunSaveData");
                m_imgIcon.sprite = bIsDungeonRunSave ? m_dungeonIcon : m_hubIcon;

                // CurrentStoryAct should hold an asset GUID that is a key in m_dictStoryActTexts.
                // A missing key or an unmapped GUID leaves the localized text null, so the
                // fallback label is shown.
                string strCurrentStoryActKey = MonoBehaviourSingleton<SaveLoadManager>.Instance.LoadProgressionDataWithKey<string>("CurrentStoryAct", null);
                string strCurrentStoryActLocalized = null;
                if (strCurrentStoryActKey != null && m_dictStoryActTexts.TryGetValue(strCurrentStoryActKey, out var storyActText))
                    strCurrentStoryActLocalized = storyActText.GetLocalizedString();

                m_txtStoryAct.text = strCurrentStoryActLocalized ?? "NO STORY ACT SAVED";
                m_lifetimeStatsButton.gameObject.SetActive(true);
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Used when no progression key exists; the stats button is hidden for such a character.
        /// </summary>
        private void SetNewCharacterData()
        {
            m_imgIcon.sprite = m_newIcon;
            m_txtStoryAct.text = m_newText.GetLocalizedString();

            m_lifetimeStatsButton.gameObject.SetActive(false);
        }
    }
}
