// Stand-in for BestHTTP (namespace BestHTTP): a GET request sent by System.Net on a worker thread; the progress and
// finished callbacks run on the engine's main thread, as BestHTTP does. A failed connection gives a null response.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public sealed class HTTPRequest
    {
        static readonly CookieContainer s_cookies = new CookieContainer();
        readonly OnRequestFinishedDelegate m_callback;
        readonly List<KeyValuePair<string, string>> m_headers = new List<KeyValuePair<string, string>>();

        public Uri Uri { get; private set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public bool IsCookiesEnabled { get; set; } = true;
        public object Tag { get; set; }
        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            m_callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            m_headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            Engine.RunInBackground(() => Run());
            return this;
        }

        void Run()
        {
            HTTPResponse response = null;
            string error = null;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(Uri);
                request.Method = "GET";
                int ms = (int)Math.Min(int.MaxValue, Timeout.TotalMilliseconds);
                request.Timeout = ms;
                request.ReadWriteTimeout = ms;
                if (IsCookiesEnabled) request.CookieContainer = s_cookies;
                foreach (var h in m_headers)
                {
                    switch (h.Key.ToLowerInvariant())
                    {
                        case "content-type": request.ContentType = h.Value; break;
                        case "accept": request.Accept = h.Value; break;
                        case "user-agent": request.UserAgent = h.Value; break;
                        case "referer": request.Referer = h.Value; break;
                        default: request.Headers[h.Key] = h.Value; break;
                    }
                }
                HttpWebResponse web;
                try { web = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse) { web = (HttpWebResponse)e.Response; }
                using (web)
                using (Stream stream = web.GetResponseStream())
                {
                    int length = (int)Math.Max(0, web.ContentLength);
                    var data = new MemoryStream();
                    var buffer = new byte[64 * 1024];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        data.Write(buffer, 0, read);
                        int downloaded = (int)data.Length;
                        if (OnProgress != null) Engine.Post(() => OnProgress?.Invoke(this, downloaded, length));
                    }
                    response = new HTTPResponse((int)web.StatusCode, data.ToArray());
                }
            }
            catch (Exception e)
            {
                // A failed request reaches the caller only as a null response, with its message
                // logged here. BestHTTP also records the failure in the request's State and
                // Exception properties, which this stub does not have.
                error = "HTTPRequest " + Uri + ": " + e.Message;
            }
            Engine.Post(() =>
            {
                if (error != null) Debug.LogError(error);
                m_callback?.Invoke(this, response);
            });
        }
    }

    public sealed class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }
        public int StatusCode { get; private set; }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
        public byte[] Data { get; private set; }
    }
}
