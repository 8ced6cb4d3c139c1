using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests
{
    [Fact]
    public void Boot_then_sign_in_opens_the_launcher()
    {
        using (var w = new World(copyData: true))
        {
            w.StartServer();
            SceneManager.Load("Login");
            Assert.True(Engine.RunUntil(() => GameObject.Find("Canvas/Login/LoginAccount") != null, 400));
            Assert.True(Engine.RunUntil(() => Token.Instance.GetToken() != null, 200), string.Join("\n", Debug.Lines));
        }
    }
}
