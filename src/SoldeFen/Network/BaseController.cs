/*
 * Sends a protocol object to the game's server as JSON and hands the reply text back. Send starts
 * AsyncSend on the Timing scheduler. AsyncSend posts the UTF-8 JSON to Address plus path, then
 * checks the WWW once a frame until it is done. It then calls the callback with a Request whose
 * Response holds the body text, so the caller gets its answer from inside a Timing step and not
 * from Send itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MovementEffects;
using UnityEngine;

namespace SoldeFen.Network
{
    [Serializable]
    public class BaseProtocol
    {
        public string Version;
    }

    public delegate void OnProtocolResponseHandler(BaseProtocol protocol);

    /// <summary>
    /// Posts a protocol as JSON to the game's server and answers on the main thread.
    /// </summary>
    public class BaseController
    {
        /// <summary>
        /// Address ends with a slash and path is appended as it stands, so a path needs no leading
        /// slash of its own.
        /// </summary>
        public static string Address = "http://127.0.0.1:8080/";

        public class Response
        {
            public string Text;
        }

        public class Request
        {
            public Response response;
        }

        protected static void Send(string path, BaseProtocol protocol, Action<Request> callback)
        {
            Timing.RunCoroutine(AsyncSend(path, protocol, callback));
        }

        static IEnumerator<float> AsyncSend(string path, BaseProtocol protocol, Action<Request> callback)
        {
            WWW www = new WWW(Address + path, Encoding.UTF8.GetBytes(JsonUtility.ToJson(protocol)));
            while (!www.isDone)
                yield return Timing.WaitForOneFrame;

            callback(new Request() { response = new Response() { Text = www.text } });
        }
    }
}
