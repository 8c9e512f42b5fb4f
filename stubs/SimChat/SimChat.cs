// Stand-in for the SimChat package: a chat room on the stand-in server, polled through the owner's coroutines.
using System;
using System.Collections;
using System.Text;
using System.Text.Json;
using UnityEngine;

[Serializable]
public class SimpleMessage
{
    public string sender;
    public string message;
}

public class SimChat
{
    class Answer
    {
        public int next;
        public SimpleMessage[] messages;
    }

    public static string ServerUrl = "http://127.0.0.1:8080";
    internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

    public string message;
    public string senderName;
    readonly string room;
    readonly MonoBehaviour owner;
    Action<SimpleMessage[]> receive;
    int next = -1;

    public SimChat(string room, MonoBehaviour owner, string senderName)
    {
        this.room = room;
        this.owner = owner;
        this.senderName = senderName;
    }

    string Url
    {
        get { return ServerUrl + "/chat/" + Uri.EscapeDataString(room); }
    }

    public void setReceiveFunction(Action<SimpleMessage[]> receive)
    {
        this.receive = receive;
    }

    public void continueCheckMessages()
    {
        owner.StartCoroutine(Poll());
    }

    // The first answer only gives the room's message count: a client receives what is said after it joined.
    IEnumerator Poll()
    {
        while (true)
        {
            var www = new WWW(next < 0 ? Url : Url + "?from=" + next);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                var answer = JsonSerializer.Deserialize<Answer>(www.text, Json);
                next = answer.next;
                if (answer.messages.Length > 0 && receive != null)
                    receive(answer.messages);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void sendMessage()
    {
        var body = new SimpleMessage { sender = senderName, message = message };
        MovementEffects.Timing.Post(Url, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body, Json)));
    }
}
