/*
 * Restarts a failed history quest: each click counts a try and calls StartNext. StartNext closes
 * the finish window, resets the scene, sets the game type to History, reuses the last terrain and
 * begins the quest again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailedHistoryQuestBanner : BannerBase
{
    public int tries;

    public void ClickResetyQuest()
    {
        tries++;

        StartNext();
    }

    public void StartNext()
    {
        MenuManager.instance.HideDiamonds();

        FinishWindow.instance.OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();
        GameController.instance.InitScene();

        VariablesGenerales.gameType = GameType.History;
        TerrainGenerator.instance.useGlobalTime = false;
        TerrainGenerator.instance.UseLastTerrain();
        GameController.instance.OnStartPlaying();
        PlayingHistoryWindow.instance.OnShowWindow();
        HistoryManager.instance.StartPlayingQuest();
    }
}
