/*
 * Banner for history mode. It labels the current pack's difficulty by the pack's position among
 * packs of the same world, then shows the next quest reward, the world's background color and the
 * quest progress. Its play click switches the game to history mode and starts the quest.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryModeBanner : BannerBase
{
    public Text modeLabel;

    public GameObject playButton;
    public GameObject videoButton;
    public Text nextReward;
    public Text progressLabel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        modeLabel.text = "EASY MODE";
        WorldType type = HistoryManager.instance.currentPack.world;

        // Counts the packs of the same world listed before the current pack. With packs forest,
        // desert, forest and the second forest current, count is 1 and the label reads normal. A
        // count of 3 or more leaves the label empty.
        int count = 0;
        foreach(HistoryPack hp in HistoryManager.instance.historyPacks)
        {
            if(hp == HistoryManager.instance.currentPack)
                break;

            if(hp.world == type)
            {
                count++;
            }
        }

        if(count == 0)
        {
            modeLabel.text = I2.Loc.LocalizationManager.GetTranslation("easy");
        }
        else
        if(count == 1)
        {
            modeLabel.text = I2.Loc.LocalizationManager.GetTranslation("normal");
        }
        else
        if(count == 2)
        {
            modeLabel.text = I2.Loc.LocalizationManager.GetTranslation("hard");
        }
        else
        {
            modeLabel.text = string.Empty;
        }

        // The quest buttons first: a secret-skin quest played since left its quest in the current one.
        HistoryManager.instance.UpdateHistoryBanners();
        nextReward.text = HistoryManager.instance.currentQuest.hQuest.reward.ToString();
        // Assumes a skin table exists for the pack's world, since Find returns null otherwise.
        backgroundImage.color = MarketTableController.instance.skinTables.Find(t => t.worldType == HistoryManager.instance.currentPack.world).worldBackgroundColor;
        // Shows current minus one over the quest count, so current 3 with 5 quests gives 2/5.
        progressLabel.text = (HistoryManager.instance.currentPack.current-1).ToString() + "/" + HistoryManager.instance.currentPack.quests.Count.ToString();
        base.OnShow(vlg);
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void UpdateBanner()
    {
        base.UpdateBanner();
    }

    public void ClickPlayHistory()
    {
        VariablesGenerales.gameType = GameType.History;
        MenuManager.instance.HideMenu();
        TerrainGenerator.instance.useGlobalTime = false;
        TerrainGenerator.instance.UseLastTerrain();
        GameController.instance.OnStartPlaying();
        PlayingHistoryWindow.instance.OnShowWindow();
        HistoryManager.instance.StartPlayingQuest();
    }
}
