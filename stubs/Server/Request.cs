// Stand-in for the product's web server (sign-in and token, VIP price list, AR project deletion,
// template material copy, files): a request as received, and an answer to send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>A request the server received: method, decoded path, query and form fields.</summary>
    public class ReceivedRequest
    {
        public string Method { get; private set; }
        public string Path { get; private set; }
        public string RawUrl { get; private set; }
        public Dictionary<string, string> Query { get; private set; }
        public Dictionary<string, string> Form { get; private set; }
        /// <summary>Files of a multipart form: field name to content.</summary>
        public Dictionary<string, byte[]> Files { get; private set; }

        internal ReceivedRequest(HttpListenerRequest request)
        {
            Method = request.HttpMethod.ToUpperInvariant();
            RawUrl = request.RawUrl ?? "/";
            int q = RawUrl.IndexOf('?');
            Path = Uri.UnescapeDataString(q < 0 ? RawUrl : RawUrl.Substring(0, q));
            Query = ParseUrlEncoded(q < 0 ? "" : RawUrl.Substring(q + 1));
            Form = new Dictionary<string, string>();
            Files = new Dictionary<string, byte[]>();
            if (!request.HasEntityBody) return;
            byte[] body;
            using (var ms = new MemoryStream()) { request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = request.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
                ParseMultipart(body, type.Substring(b + 9).Trim('"', ' '));
            else
                Form = ParseUrlEncoded(Encoding.UTF8.GetString(body));
        }

        public string QueryValue(string key) { string v; return Query.TryGetValue(key, out v) ? v : null; }
        public string FormValue(string key) { string v; return Form.TryGetValue(key, out v) ? v : null; }

        public override string ToString() { return Method + " " + RawUrl; }

        static Dictionary<string, string> ParseUrlEncoded(string text)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Decode(eq < 0 ? pair : pair.Substring(0, eq));
                result[key] = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
            }
            return result;
        }

        static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        void ParseMultipart(byte[] body, string boundary)
        {
            // Latin-1 keeps one char per byte, so offsets in the text are offsets in the body.
            Encoding latin1 = Encoding.GetEncoding(28591);
            string text = latin1.GetString(body);
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (head < 0) continue;
                string headers = part.Substring(0, head);
                string content = part.Substring(head + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = HeaderParam(headers, "name");
                if (name == null) continue;
                if (HeaderParam(headers, "filename") != null) Files[name] = latin1.GetBytes(content);
                else Form[name] = Encoding.UTF8.GetString(latin1.GetBytes(content));
            }
        }

        static string HeaderParam(string headers, string param)
        {
            string key = " " + param + "=\"";
            int i = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
            if (i < 0) { key = ";" + param + "=\""; i = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase); }
            if (i < 0) return null;
            int start = i + key.Length, end = headers.IndexOf('"', start);
            return end < 0 ? null : headers.Substring(start, end - start);
        }
    }

    /// <summary>An answer: status, content type and body.</summary>
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/octet-stream";
        public byte[] Body = new byte[0];

        public static Reply Json(JToken json)
        {
            return new Reply { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)) };
        }

        public static Reply Bytes(byte[] body, string contentType) { return new Reply { Body = body, ContentType = contentType }; }

        public static Reply Text(int status, string text)
        {
            return new Reply { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }
    }
}
