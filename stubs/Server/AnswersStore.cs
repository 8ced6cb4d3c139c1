// Stand-in for the product's web server: the asset stores — the launcher's project templates and the editor's online
// materials (category tree, labels, goods, product details) — and payment, which stays unpaid until a test's own call.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        // "user|productId" of the items paid for (MarkPaid).
        readonly ConcurrentDictionary<string, bool> paid = new ConcurrentDictionary<string, bool>();

        /// <summary>Marks an item as bought by a user (the id the sign-in gave, or the real one): from then on it answers state "1".</summary>
        public void MarkPaid(string user, string productId) { paid[RealUser(user) + "|" + productId] = true; }

        bool IsPaid(string user, string productId) { return paid.ContainsKey(RealUser(user) + "|" + productId); }

        // Store answers (by path end) that fail with 500 for their next requests (FailNext).
        readonly ConcurrentDictionary<string, int> storeFailures = new ConcurrentDictionary<string, int>();

        /// <summary>The next `times` requests for a store answer (its path end, e.g. "/api/goods/lables") fail with 500, as a busy server's do.</summary>
        public void FailNext(string pathEnd, int times = 1) { storeFailures[pathEnd] = times; }

        void MapStore(string pathEnd, Func<ReceivedRequest, Reply> answer)
        {
            Map("POST", pathEnd, r =>
            {
                int left;
                if (storeFailures.TryGetValue(pathEnd, out left) && left > 0 && storeFailures.TryUpdate(pathEnd, left - 1, left)) return Reply.Text(500, "busy");
                return answer(r);
            });
        }

        void AddStoreRoutes()
        {
            // Templates (url_root + url_goods_sample): form showCount, currentPage, categoryId (1001 AR, 1002 VR).
            MapStore("/api/goods/sample", r =>
            {
                var list = StoreData()["templates"].Where(t => (string)t["categoryId"] == r.FormValue("categoryId")).ToList();
                int page = StoreInt(r.FormValue("currentPage"), 1), count = StoreInt(r.FormValue("showCount"), 15);
                return Reply.Json(new JObject
                {
                    ["code"] = "00000",
                    ["page"] = new JObject { ["currentPage"] = page, ["totalPage"] = (list.Count + count - 1) / count },
                    ["data"] = new JArray(list.Skip((page - 1) * count).Take(count).Select(t => new JObject
                    {
                        ["image"] = t["image"], ["sampleName"] = t["sampleName"], ["uriPath"] = t["uriPath"], ["url"] = t["url"], ["fileName"] = t["fileName"]
                    }))
                });
            });
            // A category by its code: its range in the tree (nested sets) and its id; start = end = 0 when unknown.
            MapStore("/api/goods/types", r =>
            {
                var c = StoreData()["categories"].FirstOrDefault(x => (string)x["categoryCode"] == r.FormValue("code"));
                return Reply.Json(new JObject
                {
                    ["code"] = "00000",
                    ["data"] = new JObject { ["start"] = c?["start"] ?? 0, ["end"] = c?["end"] ?? 0, ["categoryId"] = c?["categoryId"] ?? 0 }
                });
            });
            // The categories inside a range (form start, end), with their labels.
            MapStore("/api/goods/lables", r =>
            {
                int start = StoreInt(r.FormValue("start"), 0), end = StoreInt(r.FormValue("end"), -1);
                return Reply.Json(new JObject
                {
                    ["code"] = "00000",
                    ["data"] = new JArray(StoreData()["categories"].Where(c => (int)c["start"] >= start && (int)c["end"] <= end).Select(c => new JObject
                    {
                        ["parentId"] = c["parentId"], ["categoryCode"] = c["categoryCode"], ["categoryId"] = c["categoryId"],
                        ["categoryName"] = c["categoryName"], ["lables"] = c["lables"]
                    }))
                });
            });
            // A page of a category's goods (form categoryId, animation when filtered, type, currentPage, userId, showCount);
            // each item starts with productId, and state is "1" once the user paid for it.
            MapStore("/api/goods/category", r =>
            {
                string animation = r.FormValue("animation");
                var list = StoreData()["goods"].Where(g => (string)g["categoryId"] == r.FormValue("categoryId") && (animation == null || (string)g["animation"] == animation)).ToList();
                int page = StoreInt(r.FormValue("currentPage"), 1), count = StoreInt(r.FormValue("showCount"), 12);
                return Reply.Json(new JObject
                {
                    ["code"] = "00000",
                    ["data"] = new JArray(list.Skip((page - 1) * count).Take(count).Select(g => new JObject
                    {
                        ["productId"] = g["productId"], ["image"] = GoodsImage(g), ["productName"] = g["productName"],
                        ["state"] = IsPaid(r.FormValue("userId"), (string)g["productId"]) ? "1" : "0"
                    })),
                    ["page"] = new JObject { ["showCount"] = count, ["totalPage"] = (list.Count + count - 1) / count }
                });
            });
            // One item (form productId, userId): where to download it, its name, price and discount, type and file name.
            MapStore("/api/goods/product", r =>
            {
                var g = StoreData()["goods"].FirstOrDefault(x => (string)x["productId"] == r.FormValue("productId"));
                if (g == null) return Reply.Json(new JObject { ["code"] = "10001", ["data"] = null });
                return Reply.Json(new JObject
                {
                    ["code"] = "00000",
                    ["data"] = new JObject
                    {
                        ["uriPath"] = g["uriPath"] ?? Url + "/store/" + g["productId"] + ".zip",
                        ["productName"] = g["productName"], ["productId"] = g["productId"], ["price"] = g["price"], ["priceType"] = g["priceType"],
                        ["state"] = IsPaid(r.FormValue("userId"), (string)g["productId"]) ? "1" : "0",
                        ["rebateActivity"] = g["rebateActivity"], ["fileName"] = g["fileName"], ["enumType"] = g["enumType"], ["animation"] = g["animation"]
                    }
                });
            });
            // The payment page that the client opens in a browser: nothing is ever paid here.
            Map("GET", "/api/alipay", r => Reply.Text(200, "unpaid: " + r.QueryValue("WIDout_trade_no")));
        }

        /// <summary>DATA_FOLDER/store.json (templates, categories, goods), read at each request so tests may rewrite it;
        /// "{url}" in its texts stands for this server's address. Goods' pictures are /store/PRODUCTID.png and their zips
        /// /store/PRODUCTID.zip (files under DATA_FOLDER/files/) unless an item names its own image or uriPath.</summary>
        JObject StoreData()
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "store.json"), Encoding.UTF8).Replace("{url}", Url));
        }

        JToken GoodsImage(JToken goods) { return goods["image"] ?? Url + "/store/" + goods["productId"] + ".png"; }

        static int StoreInt(string text, int otherwise) { int v; return int.TryParse(text, out v) ? v : otherwise; }

        // The user id as sent: the real one, or the sign-in's base64 of "uid-prefix" + id + "-suffix".
        static string RealUser(string user)
        {
            try
            {
                string s = Encoding.UTF8.GetString(Convert.FromBase64String(user ?? ""));
                if (s.StartsWith("uid-prefix") && s.EndsWith("-suffix")) return s.Substring(10, s.Length - 17);
            }
            catch (FormatException) { }
            return user;
        }
    }
}
