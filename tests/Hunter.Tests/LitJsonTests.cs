/*
 * Checks LitJson mapping both ways: text to a typed VO, text to a JsonData tree and back to text,
 * a hand-built tree to text, and broken or empty text. No engine runs here, so unlike the other
 * test classes this one has no Engine collection.
 */
using Galletor.Hunter.Model.VO;
using LitJson;
using Xunit;

namespace Hunter.Tests
{
    public class LitJsonTests
    {
        [Fact]
        public void ServerListTextBecomesVoAndGoesBackOutAsJson()
        {
            string json = "{\"defaultsid\":2,\"serverlist\":[{\"serverId\":1,\"serverName\":\"\\u4e00 \\\"one\\\"\",\"status\":1,\"chatPort\":9100},"
                + "{\"serverId\":2,\"serverName\":\"two\",\"status\":0,\"ServerExt1\":null}]}";

            SppServerListRet ret = JsonMapper.ToObject<SppServerListRet>(json);
            Assert.Equal(2, ret.defaultsid);
            Assert.Equal(2, ret.serverlist.Length);
            Assert.Equal("\u4e00 \"one\"", ret.serverlist[0].serverName);
            Assert.Equal(9100, ret.serverlist[0].chatPort);
            Assert.Null(ret.serverlist[1].ServerExt1);
            // ServerStatus2 is absent from the text, so it keeps the -1 the VO holds when the
            // field is not given.
            Assert.Equal(-1, ret.serverlist[1].ServerStatus2);

            JsonData data = JsonMapper.ToObject(json);
            Assert.True(data.IsObject);
            Assert.True(data["serverlist"].IsArray);
            Assert.Equal(1, (int)data["serverlist"][0]["serverId"]);
            Assert.Equal("two", (string)data["serverlist"][1]["serverName"]);
            Assert.Null(data["missing"]);

            string again = data.ToJson();
            Assert.Equal("{\"defaultsid\":2,\"serverlist\":[{\"serverId\":1,\"serverName\":\"\u4e00 \\\"one\\\"\",\"status\":1,\"chatPort\":9100},"
                + "{\"serverId\":2,\"serverName\":\"two\",\"status\":0,\"ServerExt1\":null}]}", again);
        }

        [Fact]
        public void BuiltDataWritesNumbersBooleansAndNesting()
        {
            JsonData data = new JsonData(JsonType.Object);
            data["a"] = 0.5;
            data["b"] = true;
            data["c"] = new JsonData(JsonType.Array);
            // asList exposes the array's list, so plain values go in as they are; 3 and the tab in
            // x\ty serialize as 3 and "x\ty".
            data["c"].asList().Add(3);
            data["c"].asList().Add("x\ty");
            Assert.Equal("{\"a\":0.5,\"b\":true,\"c\":[3,\"x\\ty\"]}", data.ToJson());

            // Renaming key a to key5 in the text lets the 0.5 land in JsonExampleReadVo.key5
            // through GetType.
            JsonExampleReadVo vo = JsonMapper.ToObject(data.ToJson().Replace("\"a\"", "\"key5\"")).GetType<JsonExampleReadVo>();
            Assert.Equal(0.5, vo.key5);
        }

        [Fact]
        public void BrokenTextThrowsJsonException()
        {
            Assert.Throws<JsonException>(() => JsonMapper.ToObject("{\"a\" 1}"));
            // Malformed text throws, but an empty string yields null instead of an exception.
            Assert.Null(JsonMapper.ToObject(""));
        }
    }
}
