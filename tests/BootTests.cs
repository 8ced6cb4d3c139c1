/*
 * Adds a GetTable component in a fresh World and waits up to 100 frames for doTwo to pass "done".
 * It then checks that GetGame and GetAttribute return loaded values, and that an unknown key
 * yields a message naming the key.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void GetTable_reads_both_tables_then_raises_doTwo()
    {
        using (new World())
        {
            new GameObject("Table").AddComponent<GetTable>();
            string done = null;
            GetTable.doTwo += s => done = s;
            Assert.True(Engine.RunUntil(() => done != null, 100));
            Assert.Equal("done", done);
            Assert.Equal("/api/viplist", GetTable.GetGame("viplist"));
            Assert.Equal("登录", GetTable.GetAttribute("SceneLogin"));
            Assert.Equal("没有找到 , key = nothing", GetTable.GetGame("nothing"));
        }
    }
}
