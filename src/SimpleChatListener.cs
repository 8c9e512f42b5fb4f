/*
 * Opens a SimChat session under the stored player name at Start and routes each received message
 * to the chat panel, a running rich-text log and a one-line text field; Send and ChangeName pass
 * through to that session.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleChatListener : MonoBehaviour
{
    public static SimpleChatListener Instance { get; private set; }

    private SimChat chat;

    public string Messages { get; private set; }

    public Text txtChat;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        chat = new SimChat("soldefen_freesia", this, UserData.Current.Name);

        chat.continueCheckMessages();
        chat.setReceiveFunction(OnReceive);
    }

    void OnReceive(SimpleMessage[] chat)
    {
        for (int i=0; i < chat.Length; ++i)
        {
            // The old log is placed first, so each new line is appended at the end.
            Messages = string.Format("{2}<color=#950909>{0}: </color> {1}\n", chat[i].sender, chat[i].message, Messages);
            ChatPanel.Instance.MessageRichText(chat[i].sender, chat[i].message);
            // Within one batch each message overwrites the last, so only the final one stays
            // shown.
            txtChat.text = string.Format("<color=#FFF463>{0}: </color> {1}", chat[i].sender, chat[i].message); 
        }
    }

    public void Send(string message)
    {
        chat.message = message;
        chat.sendMessage();
    }

    public void ChangeName()
    {
        chat.senderName = UserData.Current.Name;
    }
}
