/*
 * Banner asking the player to pick the skin world of the current history pack. It shows that
 * world's icon, background color and translated title. Its click opens window 3 with that world
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryModeNotInCurrentScenarioBanner : BannerBase
{
    public Image image;
    
    public override void OnShow(VerticalLayoutGroup vlg)
    {
        image.sprite = MarketTableController.instance.skinTables.Find(t => t.worldType == HistoryManager.instance.currentPack.world).icon;
        backgroundImage.color = MarketTableController.instance.skinTables.Find(t => t.worldType == HistoryManager.instance.currentPack.world).worldBackgroundColor;
        string translation = I2.Loc.LocalizationManager.GetTranslation(MarketTableController.instance.skinTables.Find(t => t.worldType == HistoryManager.instance.currentPack.world).titleName);
        // The translated title replaces each * in the message, wrapped in a size-35 rich text tag
        // with a space on each side.
        description.text = I2.Loc.LocalizationManager.GetTranslation("select_skin_to_continue").Replace("*", " <size=35>" + translation + " </size>");
        base.OnShow(vlg);
    }

    public void OnClick()
    {
        MenuManager.instance.ChangeWindow(3);
        MarketTableController.instance.ChangeSelectedWorld(MarketTableController.instance.skinTables.Find(st => st.worldType == HistoryManager.instance.currentPack.world).worldItem, true, true);
    }
}
