/*
 * Writes a slot game's MinBet into a TextMeshPro label every frame using TextFormat. SlotData
 * looks the game up through GameData on its first read after a name is set and caches the result;
 * while no name is set or the lookup gives no SlotDataObject, the lookup is retried on each read
 * and the label stays unchanged.
 */
using UnityEngine;

using TMPro;

public class SlotDownloadMinMaxBetMediator : MonoBehaviour {

    [SerializeField] private TextMeshPro betAmtText;
    [SerializeField] private string TextFormat = "Min Bet: {0:N0}";
    
    SlotDataObject m_gameData;
    public SlotDataObject SlotData
    {
        get {
            if (m_gameData == null && m_sGameName != null)
            {
                m_gameData = GameData.GetGameData(m_sGameName) as SlotDataObject;
            }
            return m_gameData;
        }
    }

    string m_sGameName;
    [HideInInspector]
    public string GameName {
        get
        {
            return m_sGameName;
        }
        set {
            // Only a different name clears the cache, so assigning the same name again keeps the
            // loaded data.
            if (m_sGameName != value) {
                m_sGameName = value;
                m_gameData = null;
            }
        }
    }
    
    private void Update() {
        UpdateText();
    }

    private void UpdateText() {
        if( SlotData != null && betAmtText != null) {
            betAmtText.text = string.Format(TextFormat, SlotData.MinBet );
        }
    }
}
