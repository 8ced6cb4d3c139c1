// Stand-in for the product's web server: the messaging address (GameTable url_activemq) that go_connect posts the live
// transform of a synchronised object to; every post is kept in Requests.
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ProductServer
    {
        void AddSelectRoutes()
        {
            Map("POST", "/activemq", r => Reply.Json(new JObject { ["code"] = "00000" }));
        }
    }
}
