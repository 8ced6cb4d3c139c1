// Stand-in for the product's web server: AR publishing — the upload of a project (marker and zipped content), the
// user's published projects (album 120008), a project's content and done list (120009), a marker image (120007), the
// state of a published project (arget2d) and its QR code. The published projects are the uploads received
// (arpublish) that no later deletion (ardelete, same userId and proName) took back; a new upload of a project
// replaces the old. Each counts as processed at once: its done list names its marker image, isdone is "1".
// FailNext("/api/album", n) makes the next n album requests fail with 500.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        void AddARRoutes()
        {
            Map("POST", "/api/arpublish", r => Reply.Json(new JObject { ["code"] = "00000", ["success"] = true, ["message"] = "成功" }));
            Map("GET", "/api/arget2d", r =>
            {
                var p = Published(r.QueryValue("userId")).FirstOrDefault(x => x.FormValue("proName") == r.QueryValue("proName"));
                return Reply.Json(new JObject
                {
                    ["code"] = "00000", ["success"] = p != null,
                    ["data"] = p == null ? new JArray() : new JArray(new JObject { ["proName"] = p.FormValue("proName"), ["isdone"] = "1" })
                });
            });
            Map(null, "/api/album", r =>
            {
                int left;   // FailNext("/api/album"): a busy server
                if (storeFailures.TryGetValue("/api/album", out left) && left > 0 && storeFailures.TryUpdate("/api/album", left - 1, left)) return Reply.Text(500, "busy");
                string user = r.QueryValue("userId") ?? r.FormValue("userId");
                switch (r.QueryValue("interfaceId"))
                {
                    case "120008":   // the user's published projects
                        return Reply.Json(new JObject
                        {
                            ["code"] = "00000",
                            ["data"] = new JArray(Published(user).Select(p => new JObject { ["proName"] = p.FormValue("proName") }))
                        });
                    case "120009":   // a project: its content file and its done list (one model: its marker)
                        var pub = Published(user).FirstOrDefault(p => p.FormValue("proName") == r.FormValue("proName"));
                        if (pub == null) return Reply.Json(new JObject { ["code"] = "10005", ["message"] = "工程不存在", ["data"] = null });
                        var done = new JObject { ["model"] = new JArray(new JObject { ["originfile"] = MarkerPath(pub) }) };
                        return Reply.Json(new JObject
                        {
                            ["code"] = "00000",
                            ["data"] = new JObject { ["contentData"] = pub.FormValue("proName") + ".zip", ["donelist"] = done.ToString(Newtonsoft.Json.Formatting.None) }
                        });
                    case "120007":   // a marker image by its path in the album
                        var marker = Uploads().LastOrDefault(p => MarkerPath(p) == r.QueryValue("path"));
                        return marker == null ? Reply.Text(404, "not found") : Reply.Bytes(marker.Files["imageData"], "image/jpeg");
                }
                return Reply.Json(new JObject { ["code"] = "10002", ["message"] = "参数错误" });
            });
            Map("GET", "/arvr-web/qrcode", r => Reply.Bytes(QrCode(), "image/png"));
        }

        IEnumerable<ReceivedRequest> Uploads()
        {
            return Requests.Where(x => x.Method == "POST" && x.Path.EndsWith("/api/arpublish") && x.Files.ContainsKey("imageData"));
        }

        // The user's projects: per proName its last upload, unless an ardelete for it came later.
        List<ReceivedRequest> Published(string user)
        {
            var log = Requests.ToList();
            return log.Where((x, i) => x.Method == "POST" && x.Path.EndsWith("/api/arpublish") && x.Files.ContainsKey("imageData") && x.FormValue("userId") == user
                    && !log.Skip(i + 1).Any(y => y.FormValue("userId") == user && y.FormValue("proName") == x.FormValue("proName")
                        && (y.Path.EndsWith("/api/ardelete") || y.Path.EndsWith("/api/arpublish"))))
                .ToList();
        }

        static string MarkerPath(ReceivedRequest upload)
        {
            return "album/" + RealUser(upload.FormValue("userId")) + "/" + upload.FormValue("proName") + "/marker.jpg";
        }

        byte[] qrPng;
        byte[] QrCode()
        {
            if (qrPng != null) return qrPng;
            using (var bitmap = new Bitmap(400, 400))
            using (var g = Graphics.FromImage(bitmap))
            using (var ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 20, 20, 100, 100);
                bitmap.Save(ms, ImageFormat.Png);
                return qrPng = ms.ToArray();
            }
        }
    }
}
