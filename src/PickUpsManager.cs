/*
 * Spawns pooled diamonds, diamond packs and quest items on terrain blocks and platforms, tracks
 * every spawned root in currentPickUps, and handles their collection. Terrain growth calls
 * OnNewCubeGrown, which places a diamond on free blocks outside online challenges and pick-up
 * quests. Collection goes through OnTakePickUp, which pays out, shows a floating "+N" popup,
 * unlinks the block and recycles the item. OnRestartGame recycles whatever is still tracked and
 * zeroes takenUnits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickUpsManager : MonoBehaviour {

	public static PickUpsManager instance;

	public GameObject takeDiamondUI;
	public Animation takeDiamondAnim;
	public List<PickUp> pickUps;
	public Sprite diamondSprite;
	public Material diamondMaterial;
	public Sprite cageSprite;

	[HideInInspector]
	public int takenUnits = 0;

	[HideInInspector]
	public List<GameObject> currentPickUps;

	void Awake ()
	{
		instance = this;
		currentPickUps = new List<GameObject> ();
	}

	public void OnRestartGame ()
	{
		takenUnits = 0;
		// The blocks let go of the recycled items, so that their rows, when they leave, do not recycle
		// the pooled items again once they show diamonds further on.
		foreach (BasicRow row in TerrainGenerator.instance.currentRows)
			foreach (BlockInfo b in row.blocks)
				if (b.mBlock != null && currentPickUps.Contains (b.mBlock.pickup))
					b.mBlock.pickup = null;
		foreach (GameObject pickUp in currentPickUps) {
			pickUp.GetComponent<PoolItem> ().Recycle ();
		}
		currentPickUps.Clear ();
	}

	public void OnNewCubeGrown (BlockInfo coi)
	{
		if (VariablesGenerales.gameType == GameType.OnlineChallenge)
			return;
		
		if (VariablesGenerales.gameType == GameType.History) {
			if (HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP)
				return;
		}

		// Skips blocks with an obstacle, water or an existing pick-up, and worlds whose
		// createDiamond is off.
		if (!coi.mBlock.hasObstacle && !coi.mBlock.isWater && !coi.mBlock.isPickUp && TerrainGenerator.instance.currentWorld.createDiamond)
			CreatePickUp (coi , PickUpType.DIAMOND);
	}

	public PickUp GetPickUp (PickUpType type)
	{
		// Returns the first config entry of that type, or null if pickUps has none.
		return pickUps.Find ( p=> p.type == type);
	}

	public void CreatePickUp ( BlockInfo ci , PickUpType type)
	{
		if (ci.mBlock == null)
			return;

		PoolItem p = PoolManager.Spawn ( GetPickUp(type).prefabName);
		currentPickUps.Add ( p.gameObject );
		// Places the item 0.05 up and 0.15 back along -z from the block position.
		p.trans.position = ci.pos + Vector3.up*0.05f - Vector3.forward*0.15f;
		p.trans.GetChild (0).GetComponent<PickUpBehaviour> ().type = type;
		if (type == PickUpType.DIAMOND) {
			// Reading .material gives the renderer its own material instance, so setting the
			// texture changes only this item.
			p.trans.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = diamondSprite.texture;
			ci.mBlock.pickup = p.gameObject;
		} else if (type == PickUpType.DIAMOND_PACK) {
			p.trans.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = cageSprite.texture;
			ci.mBlock.pickup = p.gameObject;
		} else {
			p.trans.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = TerrainGenerator.instance.currentWorld.pickupSprite.texture;
			ci.mBlock.pickup = p.gameObject;
			if (VariablesGenerales.gameType == GameType.History) {
				bool isTutorial = HistoryManager.instance.currentPack.packID == 0 && HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP;
				if (isTutorial) {						
					// In pack 0's pick-up quest, the tutorial hand points at the quest item
					// nearest the player.
					TutorialHand.instance.SetHand (TutorialHand.handState.POINT, HandPosition.CENTER , GetNearestPickUp(PlayersManager.instance.player.transform.position));
				}
			}
		}
		p.transform.localScale = Vector3.one * GetPickUp(type).scaleFactor;
	}

	public void CreatePickUp ( PlatformBlockBehaviour ci , PickUpType type)
	{
		PoolItem p = PoolManager.Spawn ( GetPickUp(type).prefabName);
		currentPickUps.Add ( p.gameObject );
		p.transform.localScale = Vector3.one * GetPickUp(type).scaleFactor;
		// Scale is set before parenting, and assigning parent keeps the world scale, so the item
		// does not take on the platform's scale.
		p.trans.parent = ci.transform;
		// Placed 0.25 up and 0.15 back in the platform's local space.
		p.trans.localPosition = Vector3.zero + 0.25f * Vector3.up + -Vector3.forward*0.15f;
		p.trans.GetChild (0).GetComponent<PickUpBehaviour> ().type = type;
		if (type == PickUpType.DIAMOND) {
			p.trans.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = diamondSprite.texture;
			ci.pickup = p.gameObject;
		} else {
			p.trans.GetChild (0).GetComponent<MeshRenderer> ().material.mainTexture = TerrainGenerator.instance.currentWorld.pickupSprite.texture;
			ci.pickup = p.gameObject;
			if (VariablesGenerales.gameType == GameType.History) {
				bool isTutorial = HistoryManager.instance.currentPack.packID == 0 && HistoryManager.instance.currentQuest.hQuest.questType == HistoryQuestType.PICK_UP;
				if (isTutorial) {						
					TutorialHand.instance.SetHand (TutorialHand.handState.POINT, HandPosition.CENTER , GetNearestPickUp(PlayersManager.instance.player.transform.position));
				}
			}
		}
	}

	public void OnRemovePickUp ( GameObject p)
	{
		if (currentPickUps.Contains (p))
			currentPickUps.Remove (p);
	}

	void CreateCageAt (BlockInfo ci)
	{
		if (ci.mBlock == null)
			return;

		// Cages are tracked so a restart recycles them, but they are not linked to the block's
		// pickup.
		PoolItem p = PoolManager.Spawn ( "cage");
		p.trans.position = ci.pos;
		currentPickUps.Add ( p.gameObject );
	}

	public void OnTakePickUp (PickUpBehaviour pickUp)
	{
		switch (pickUp.type) {
		case PickUpType.DIAMOND:
			AudioManager.instance.PlayClip ("Effects", "diamond");
			VirtualCurrency.instance.OnAddCurrency (GetPickUp(pickUp.type).unitAmount);
			takenUnits += GetPickUp(pickUp.type).unitAmount;
			break;

		case PickUpType.DIAMOND_PACK:
			AudioManager.instance.PlayClip ("Effects", "diamond");
			VirtualCurrency.instance.OnAddCurrency (GetPickUp(pickUp.type).unitAmount);
			takenUnits += GetPickUp(pickUp.type).unitAmount;
			break;

		case PickUpType.QUEST_ITEM:
			AudioManager.instance.PlayClip ("Effects", "diamond");
			HistoryManager.instance.OnNewItemTaken ();
			break;
		}

		if (pickUp.type == PickUpType.DIAMOND || pickUp.type == PickUpType.DIAMOND_PACK) {

			// Maps the item's world position to the main camera's viewport, lifts it by 0.03 (3%
			// of screen height), and converts it into the 2D HUD camera's world space to place the
			// popup.
			Vector3 pos = Camera.main.WorldToViewportPoint ( pickUp.transform.position );
			pos.y += 0.03f;
			Vector3 worldPos = HUDController.instance.camera2D.ViewportToWorldPoint (pos);
			takeDiamondAnim.transform.GetChild (0).GetComponent<Text> ().text = "+" + GetPickUp (pickUp.type).unitAmount.ToString ();
			takeDiamondUI.SetActive (true);
			takeDiamondUI.transform.parent.position = worldPos;
			takeDiamondAnim.Stop ();
			takeDiamondAnim.Play ();
			// Cancels an earlier pending hide, so a popup shown in quick succession keeps its full
			// animation length.
			CancelInvoke ("HideTakenDiamondUI");
			Invoke ("HideTakenDiamondUI", takeDiamondAnim["takeDiamondAnim"].length);
		}
		// PickUpBehaviour sits on the child, so its parent is the pooled root tracked in
		// currentPickUps.
		OnRemovePickUp ( pickUp.transform.parent.gameObject);
		// The block under the player lets go of the taken item, so that its row, when it leaves, does
		// not recycle the pooled item again once it shows a diamond further on.
		Block under = PlayersManager.instance.player.currentBlockInfo.mBlock;
		if (under != null && under.pickup == pickUp.transform.parent.gameObject)
			under.pickup = null;
		pickUp.transform.parent.GetComponent<PoolItem> ().Recycle ();
	}

	public Transform GetNearestPickUp (Vector3 pos)
	{
		Transform t = null;

		// Only quest items closer than 10 units count; returns null if there are none.
		float dist = 10f;

		foreach (GameObject go in currentPickUps) {
			if (go.transform.GetChild (0).GetComponent<PickUpBehaviour> ().type != PickUpType.QUEST_ITEM)
				continue;
			float d = Vector3.Distance (go.transform.position, pos);
			if (d < dist) {
				dist = d;
				t = go.transform;
			}
		}

		return t;
	}

	public void HideTakenDiamondUI ()
	{
		takeDiamondUI.SetActive (false);
	}
}

[System.Serializable]
public class PickUp
{
	public PickUpType type;
	public string prefabName;
	public int unitAmount;
	public string audioClipName;
	public float scaleFactor = 1;
}
