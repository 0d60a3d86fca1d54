/*
 * Builds the banner shown when a story pack is done. It plays the reward sound and effect,
 * brightens the medal, and fills the world icon, medal sprite, progress label and reward text
 * before the base display runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletedHistoryPackBanner : BannerBase {

	public Image medalIcon;
	public Animator medalAnim;
	public Text currentQuestLbl;
	public Image worldSprite;

	public override void OnShow (VerticalLayoutGroup vlg)
	{
		AudioManager.instance.PlayClip ("Effects", "takeDiamonds");
		PoolItem poolitem = PoolManager.Spawn ("WinDiamondsEffect");
		medalAnim.Play ("bright");
		// Find needs a skin table for the current world; if none matches, reading icon fails.
		worldSprite.sprite = MarketTableController.instance.skinTables.Find (t => t.worldType == TerrainGenerator.instance.currentWorld.world).icon;
		if (HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.SECRET_SKIN) {
			medalIcon.sprite = HistoryManager.instance.secretSkinMedalSprite;
		} else {
			medalIcon.sprite = HistoryManager.instance.currentQuest.questTypeIcon.sprite;
		}
		// The progress label is a fixed string, not read from the pack.
		currentQuestLbl.text = "6/6";
		description.text = HistoryManager.instance.currentQuest.hQuest.reward.ToString ();
		base.OnShow (vlg);
	}
}
