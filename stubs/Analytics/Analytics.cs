// Stand-ins for the analytics services (Google Analytics v4 plug-in, the game's AppsFlyer wrapper): events are logged.
using System.Globalization;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;
    void Awake() { instance = this; }

    /// <summary>
    /// Only writes to the Unity log, where the Google Analytics plug-in sends the title as a screen
    /// hit.
    /// </summary>
    public void LogScreen(string title) => Debug.Log("[GA] screen " + title);

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode) =>
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "[GA] transaction {0} {1} revenue {2} tax {3} shipping {4} {5}", transID, affiliation, revenue, tax, shipping, currencyCode));

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode) =>
        Debug.Log(string.Format(CultureInfo.InvariantCulture, "[GA] item {0} {1} sku {2} category {3} price {4} x{5} {6}", transID, name, sku, category, price, quantity, currencyCode));
}

public class AppsflyerController : MonoBehaviour
{
    public static AppsflyerController instance;
    void Awake() { instance = this; }
    public void OnVideoWatched() => Debug.Log("[AppsFlyer] event video_watched");
}
