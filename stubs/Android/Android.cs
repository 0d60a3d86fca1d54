// Stand-ins for Android native UI (Stan's Assets MNAndroidNative / MNPopup) and the Diffusion share plug-in: popups are logged and the host chooses their actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum MNAndroidDialogTheme { ThemeHoloLight }

public static class MNAndroidNative
{
    public static void showMessage(string title, string message, string ok) => showMessage(title, message, ok, MNAndroidDialogTheme.ThemeHoloLight);

    public static void showMessage(string title, string message, string ok, MNAndroidDialogTheme theme)
    {
        var popup = new MNPopup(title, message);
        popup.AddAction(ok, null);
        popup.Show();
    }
}

public class MNPopup
{
    /// <summary>The popup on screen (the last one shown and not yet answered), for the host to answer.</summary>
    public static MNPopup Current { get; private set; }

    public readonly string title, message;
    readonly List<(string title, Action callback)> actions = new List<(string, Action)>();

    public MNPopup(string title, string message) { this.title = title; this.message = message; }
    public IEnumerable<string> ActionTitles => actions.Select(a => a.title);
    public void AddAction(string title, Action callback) => actions.Add((title, callback));
    // The host offers no dismissal: a popup is closed only by one of its actions.
    public void AddDismissListener(Action callback) { }

    public void Show()
    {
        Current = this;
        Debug.Log("[Popup] " + title + ": " + message + " [" + string.Join(" | ", ActionTitles) + "]");
    }

    public void Choose(int index)
    {
        var action = actions[index];
        Close("chose " + action.title);
        action.callback?.Invoke();
    }

    // False when the popup has no such action.
    public bool Choose(string actionTitle)
    {
        int index = actions.FindIndex(a => a.title == actionTitle);
        if (index >= 0) Choose(index);
        return index >= 0;
    }

    void Close(string how)
    {
        Debug.Log("[Popup] " + title + ": " + how);
        if (Current == this) Current = null;
    }
}

// Native share plug-in; the game only keeps a reference to it.
public class Diffusion : MonoBehaviour { }
