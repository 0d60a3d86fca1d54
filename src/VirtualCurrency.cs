using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account's currencies on screen: diamonds, trophies (crowns) and legendary trophies. The
/// values live on OnlineManager's yourPlayer, whose setters call the Update*Label methods.
/// </summary>
public class VirtualCurrency : MonoBehaviour
{
	public static VirtualCurrency instance;

	public Text currencyLabel;
	public Text trophiesLabel;
	public Text legendaryTrophiesLabel;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Adds to the account's diamonds; the setter refreshes the label. They are pending until a request takes them to the server.
	/// </summary>
	public void OnAddCurrency(int amount)
	{
		OnlineManager.instance.yourPlayer.Diamonds += amount;
		OnlineManager.instance.SavePendingDiamonds();
	}

	public void UpdateCurrencyLabel()
	{
		SetLabel(currencyLabel, OnlineManager.instance.yourPlayer.Diamonds);
	}

	public void UpdateTrophiesLabel()
	{
		SetLabel(trophiesLabel, OnlineManager.instance.yourPlayer.Trophies);
	}

	public void UpdateLegendaryTrophiesLabel()
	{
		SetLabel(legendaryTrophiesLabel, OnlineManager.instance.yourPlayer.LegTrophies);
	}

	// A screen without one of the labels just skips it.
	private static void SetLabel(Text label, int value)
	{
		if (label != null)
		{
			label.text = value.ToString();
		}
	}
}
