/*
 * Keeps the popups that are open now as plain objects. Add ignores a popup already listed, so
 * PopupCount counts each open popup once.
 */
using System.Collections.Generic;

/// <summary>
/// The popups that are open now.
/// </summary>
public static class BasePopupList
{
    static List<object> popups = new List<object>();

    public static int PopupCount { get { return popups.Count; } }

    public static void Add(object popup)
    {
        if (!popups.Contains(popup))
            popups.Add(popup);
    }

    public static void Remove(object popup)
    {
        popups.Remove(popup);
    }
}
