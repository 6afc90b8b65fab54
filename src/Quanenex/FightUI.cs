/*
 * Shows a pre-battle panel that compares the player with the opponent, and loads the battle scene
 * on confirmation. OpenFightPanel fills the name and level labels and then the two deck rows,
 * taking the opponent from pvpData or from currentStage according to currentStage.pvp. Each deck
 * row first hides every slot, then reveals one slot per card in order, so slots beyond the card
 * count stay hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quanenex
{
[System.Serializable]
public class fightCard
{
    public GameObject theObject;
    public Image icon;
    public Text labelLevel;
    public Text labelCoin;

}
public class FightUI : BaseClass
{
    public GameObject FightPanel;
    public Button FightButton;
    public Button CancelButton;

    public Text PlayerNameLabel;
    public Text EnemyNameLabel;
    public Text PlayerLevelLabel;
    public Text EnemyLevelLabel;

    public List<fightCard> teamCard = new List<fightCard>();
    public List<fightCard> enemyCard = new List<fightCard>();
    private void Start()
    {
        // Re-enabled here because StartFight disables it, which stops repeated clicks from
        // requesting the scene load again.
        FightButton.interactable = true;
        FightButton.onClick.AddListener(StartFight);
        CancelButton.onClick.AddListener(CancelFight);
    }

    public void StartFight()
    {
        FightButton.interactable = false;
        GM.Loading.loadScene("MAIN");
    }

    public void CancelFight()
    {
        FightPanel.SetActive(false);
    }
    public void OpenFightPanel()
    {
        FightPanel.SetActive(true);
        //Stats
        PlayerNameLabel.text = GM.Data.SaveData.userID;
        if (GM.Stages.currentStage.pvp)
        {
            EnemyNameLabel.text = GM.Stages.pvpData.name;
            // Level labels are "L" plus the number, so level 7 reads "L7".
            EnemyLevelLabel.text = "L" + GM.Stages.pvpData.level.ToString();
        }
        else
        {
            EnemyNameLabel.text = GM.Stages.currentStage.EnemyName;
            EnemyLevelLabel.text = "L" + GM.Stages.currentStage.EnemyLevel.ToString();
        }
        PlayerLevelLabel.text = "L" + GM.Data.SaveData.Level.ToString();

        setTeamCardDecks();
        setEnemyCardDecks();
    }

    public void setTeamCardDecks()
    {
        for (int i = 0; i < teamCard.Count; i++)
        {
            teamCard[i].theObject.SetActive(false);
        }
        // Slot i shows usedCard[i], so teamCard needs at least as many entries as usedCard. The
        // level comes from the player's inventory (1 if the card is not owned), and the coin label
        // shows 0 for an unknown ID.
        for (int i = 0; i < GM.Data.SaveData.usedCard.Count; i++)
        {
            teamCard[i].theObject.SetActive(true);
            teamCard[i].icon.sprite=  GM.Resources.GetCharacterIcon(GM.Data.SaveData.usedCard[i]);
            teamCard[i].labelLevel.text = "L"+GM.Resources.getCharacterInventoryLevel(GM.Data.SaveData.usedCard[i]).ToString();
            teamCard[i].labelCoin.text = GM.Resources.GetCharacterGoldUsage(GM.Data.SaveData.usedCard[i]).ToString();
        }
    }

    public void setEnemyCardDecks()
    {
        for (int i = 0; i < enemyCard.Count; i++)
        {
            enemyCard[i].theObject.SetActive(false);
        }
        // PvP decks show each card's own level, while stage decks use the level stored on the
        // stage's Card entries. In both cases enemyCard must have at least as many slots as there
        // are cards.
        if (GM.Stages.currentStage.pvp)
        {
            for (int i = 0; i < GM.Stages.pvpData.card.Count; i++)
            {
                enemyCard[i].theObject.SetActive(true);
                enemyCard[i].icon.sprite = GM.Resources.GetCharacterIcon(GM.Stages.pvpData.card[i].CharacterID);
                enemyCard[i].labelLevel.text = "L" + GM.Stages.pvpData.card[i].level.ToString();
                enemyCard[i].labelCoin.text = GM.Resources.GetCharacterGoldUsage(GM.Stages.pvpData.card[i].CharacterID).ToString();
            }
        }
        else
        {
            for (int i = 0; i < GM.Stages.currentStage.Card.Count; i++)
            {
                enemyCard[i].theObject.SetActive(true);
                enemyCard[i].icon.sprite = GM.Resources.GetCharacterIcon(GM.Stages.currentStage.Card[i].CharacterID);
                enemyCard[i].labelLevel.text = "L" + GM.Stages.currentStage.Card[i].level.ToString();
                enemyCard[i].labelCoin.text = GM.Resources.GetCharacterGoldUsage(GM.Stages.currentStage.Card[i].CharacterID).ToString();
            }
        }
    }
}
}
