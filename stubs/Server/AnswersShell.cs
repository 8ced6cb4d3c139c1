// Stand-in for the product's web server: the editor's announcements and the feedback form.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        void AddShellRoutes()
        {
            // The title bar's news: data[i] = {title, link, minute}, from DATA_FOLDER/announcements.json (none when it is missing).
            Map("POST", "/api/announcement", r => Reply.Json(new JObject
            {
                ["code"] = "00000",
                ["data"] = File.Exists(Path.Combine(DataFolder, "announcements.json")) ? ReadData("announcements.json") : new JArray()
            }));
            // Feedback (yijianUrl + token): accepted with a token this server gave out.
            Map("POST", "/api/feedback", r =>
            {
                bool ok = IsValidToken(r.QueryValue("token"));
                return Reply.Json(new JObject
                {
                    ["response"] = new JObject
                    {
                        ["message"] = new JObject { ["success"] = ok, ["message"] = ok ? "提交成功" : "提交失败" }
                    }
                });
            });
        }
    }
}
