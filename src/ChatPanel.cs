/*
 * Appends each chat line to the log text, with the sender's name in dark red before the message.
 */
using UnityEngine.UI;

/// <summary>
/// The chat log.
/// </summary>
public class ChatPanel : SSingleton<ChatPanel>
{
    public Text txtLog;

    public void MessageRichText(string sender, string message)
    {
        txtLog.text += string.Format("<color=#950909>{0}: </color>{1}\n", sender, message);
    }
}
