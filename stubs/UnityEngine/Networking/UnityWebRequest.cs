// Stand-in for UnityEngine.Networking's UnityWebRequest (Unity isn't available here): requests
// are handed on to HttpClient; a coroutine that yields SendWebRequest() waits for the answer.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage request;
        Task task;

        public DownloadHandler downloadHandler = new DownloadHandler();
        /// <summary>Null unless the request failed or was answered with an HTTP error.</summary>
        public string error { get; private set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }

        UnityWebRequest(HttpMethod method, string uri, HttpContent content = null)
        {
            request = new HttpRequestMessage(method, uri) { Content = content };
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(HttpMethod.Get, uri);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest(HttpMethod.Post, uri, new FormUrlEncodedContent(formFields));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Send();
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage r = await client.SendAsync(request))
                {
                    downloadHandler.data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        public UnityWebRequest webRequest;

        internal override bool KeepWaiting { get { return !webRequest.isDone; } }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return UnityWebRequest.Get(uri);
        }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>A texture of the PNG's size (read from its header); nothing is decoded.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            ReadOnlySpan<byte> png = www.downloadHandler.data;
            // Width is read from byte 16 and height from byte 20, as in a PNG header. Data shorter
            // than 24 bytes throws. Other formats, such as JPEG, which Unity decodes, give
            // meaningless sizes.
            return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.Slice(16)), BinaryPrimitives.ReadInt32BigEndian(png.Slice(20)));
        }
    }
}
