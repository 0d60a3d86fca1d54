/*
 * Banner that shows the go-to-machine button once the player has 300 diamonds, and otherwise a
 * panel with the shortfall. Its click leaves the finish screen, resets the scene for the playing
 * menu and opens the machine.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftDiamondsForMachineBanner : BannerBase
{
    public GameObject leftPanel;

    public override void OnShow(VerticalLayoutGroup vlg)
    {
        if(OnlineManager.instance.yourPlayer.Diamonds >= 300)
        {
            leftPanel.SetActive(false);
            button.SetActive(true);
        }
        else
        {
            button.SetActive(false);
            leftPanel.SetActive(true);
            // With 120 diamonds this shows 180.
            description.text = (300 - OnlineManager.instance.yourPlayer.Diamonds).ToString();
        }
        base.OnShow(vlg);
    }

    public override bool ShouldShow()
    {
        return false;
    }

    public void OnClickGoToMachine()
    {
        VariablesGenerales.gameType = GameType.Normal;
        FinishWindow.instance.OnHideWindow();
        TrainingManager.instance.OnFinishPlaying();
        GameController.instance.InitScene();
        MenuManager.instance.ShowMenu((int)MenuType.PLAYING);
        MachinePanel.instance.ShowMachine();
    }
}
