// Stand-in for the product's web server (sign-in and token, VIP price list, AR project deletion,
// template material copy, files): the product's answers, one route a line.
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        /// <summary>Seconds a token lives, as sent in expireIn.</summary>
        public long TokenExpireIn = 7200;

        readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();
        byte[] avatarPng;

        void AddProductRoutes()
        {
            Map("GET", "/avatar.png", r => Reply.Bytes(Avatar(), "image/png"));
            Map("GET", "/anon/token", r => Token());
            Map("GET", "/api/viplist", r => Reply.Json(new JObject { ["code"] = "00000", ["data"] = ReadData("viplist.json") }));
            Map("POST", "/api/authorize", Authorize);
            Map("POST", "/api/ardelete", r => Reply.Json(new JObject { ["code"] = "00000", ["success"] = true }));
            Map("GET", "/f/material/copy", r => Reply.Json(new JObject { ["code"] = "00000", ["success"] = true }));
        }

        Reply Token()
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = DateTime.Now.AddSeconds(TokenExpireIn);
            return Reply.Json(new JObject
            {
                ["response"] = new JObject
                {
                    ["message"] = new JObject { ["code"] = "00000" },
                    ["content"] = new JObject { ["token"] = token, ["expireIn"] = TokenExpireIn }
                }
            });
        }

        /// <summary>True for a token this server gave out and that has not expired.</summary>
        public bool IsValidToken(string token)
        {
            DateTime end;
            return !string.IsNullOrEmpty(token) && tokens.TryGetValue(token, out end) && end > DateTime.Now;
        }

        Reply Authorize(ReceivedRequest r)
        {
            string username = r.FormValue("username"), password = r.FormValue("password");
            if (!IsValidToken(r.QueryValue("token"))) return Refusal("10002");
            if (string.IsNullOrEmpty(username)) return Refusal("10003");
            if (string.IsNullOrEmpty(password)) return Refusal("10004");
            var account = ReadData("accounts.json").OfType<JObject>().FirstOrDefault(a => (string)a["username"] == username);
            if (account == null) return Refusal("10001");
            if (!string.IsNullOrEmpty((string)account["refuse"])) return Refusal((string)account["refuse"]);
            if ((string)account["password"] != password) return Refusal("10001");

            string roleCode = (string)account["roleCode"] ?? "";
            var permission = account["permission"] is JArray list ? new JArray(list) : new JArray();
            JToken days = account["days"];
            if (days != null && days.Type != JTokenType.Null) permission.Add(new JObject { ["days"] = days });
            else if (roleCode == "vip") permission.Add(new JObject { ["days"] = 0 });
            string id = (string)account["id"] ?? username;

            return Reply.Json(new JObject
            {
                ["code"] = "00000",
                ["success"] = true,
                ["data"] = new JObject
                {
                    ["avatar"] = Url + "/avatar.png",
                    ["nickName"] = OrNull(account["nickName"]),
                    ["phone"] = OrNull(account["phone"]),
                    ["eMail"] = OrNull(account["eMail"]),
                    ["userId"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("uid-prefix" + id + "-suffix")),
                    ["roleCode"] = roleCode,
                    ["permission"] = permission
                }
            });
        }

        static Reply Refusal(string code)
        {
            return Reply.Json(new JObject
            {
                ["code"] = code,
                ["success"] = false,
                ["data"] = null,
                ["response"] = new JObject { ["message"] = new JObject { ["code"] = code } }
            });
        }

        static JToken OrNull(JToken value)
        {
            return string.IsNullOrEmpty((string)value) ? JValue.CreateNull() : value;
        }

        /// <summary>A JSON array from DATA_FOLDER/name, read at each request so tests may rewrite it.</summary>
        JArray ReadData(string name)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(DataFolder, name), Encoding.UTF8));
        }

        byte[] Avatar()
        {
            if (avatarPng != null) return avatarPng;
            using (var bitmap = new Bitmap(128, 128))
            using (var g = Graphics.FromImage(bitmap))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.Gray);
                bitmap.Save(ms, ImageFormat.Png);
                return avatarPng = ms.ToArray();
            }
        }
    }
}
