// Stand-in for the product's web server: the AR content (图文) that the web editor keeps per content uuid.
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        void AddPanelsRoutes()
        {
            // editApp?userId=&shopId=: data is the content saved on the web for that shopId (DATA_FOLDER/materials.json,
            // a list of {shopId, userId, ...}), null when there is none; without userId or shopId a refusal.
            Map("GET", "/arvr-web/f/material/editApp", r =>
            {
                string user = r.QueryValue("userId"), shop = r.QueryValue("shopId");
                if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(shop))
                    return Reply.Json(new JObject { ["code"] = "10002", ["message"] = "参数错误", ["data"] = null });
                JToken found = File.Exists(Path.Combine(DataFolder, "materials.json"))
                    ? ReadData("materials.json").OfType<JObject>().FirstOrDefault(m => (string)m["shopId"] == shop) : null;
                return Reply.Json(new JObject { ["code"] = "00000", ["message"] = "成功", ["data"] = found });
            });
        }
    }
}
