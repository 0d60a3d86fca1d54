/*
 * A row in a ranking list that stores a player id. Clicking it opens the account window, logs a
 * screen view and requests that player's data. SetSprite sets the id and shows the trophy icon for
 * type 0 and the crown for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingLine : MonoBehaviour
{
	public string id;

	public Image icon;

	public Sprite trophie;

	public Sprite crown;

	public void OnClickLine()
	{
		AccountInfoWindow.instance.OnShowWindow();
		GoogleAnalyticsV4.instance.LogScreen("OtherPlayerProfile");
		OnlineManager.instance.GetPlayerData(id);
	}

	public void SetSprite(int type, string i)
	{
		id = i;
		if (type == 0)
		{
			icon.sprite = trophie;
		}
		else
		{
			icon.sprite = crown;
		}
	}
}
