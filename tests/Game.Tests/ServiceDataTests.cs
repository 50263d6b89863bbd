/*
 * Tests the typed secure value container, the JSON wrapper with its TSV and CSV readers, and the
 * two HTTP clients, JSON.post and HttpManager. The HTTP tests start a Server on a free loopback
 * port and give it an answer delegate. That delegate is called on every request to pick the status
 * and the reply text. The requests run in the background, so each test drives engine frames
 * through FramesUntil until its callback list fills. One answer variable is captured by the
 * delegate and read on each request, so changing it between posts changes the next reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CytaVan;
using Xunit;

// The secure values, the JSON/TSV wrapper and the HTTP JSON client (against a server the test runs on 127.0.0.1).
public class ServiceDataTests : GameTest
{
    [Fact]
    public void SecureVarGivesBackTheLastValueSetForEveryTypeItTakes()
    {
        // Check starts from a new container each time and expects default(T) before any Set. For
        // each value in turn, Set must report success and Get must give back exactly that value.
        void Check<T>(params T[] values) where T : IConvertible
        {
            CSecureVar<T> v = new CSecureVar<T>();
            Assert.Equal(default(T), v.Get());
            foreach (T value in values)   // each Set moves the value to another of its 20 slots
            {
                Assert.True(v.Set(value));
                Assert.Equal(value, v.Get());
            }
        }
        Check(true, false, true);
        Check<short>(short.MaxValue, -5, short.MinValue, 0);
        Check(int.MaxValue, -123456, int.MinValue, 0);
        Check(long.MaxValue, -9876543210L, long.MinValue, 0L);
        // float.Epsilon and double.Epsilon are the smallest positive values, so exact equality
        // here means the value is stored bit for bit.
        Check(1.5f, -0.001f, float.MaxValue, float.Epsilon);
        Check(0.1, -12345.678, double.MinValue, double.Epsilon);
        Check<ushort>(ushort.MaxValue, 40000, 0);
        Check('\uFFFF', '가', 'a');
        // 3000000000u is above int.MaxValue, so a signed conversion anywhere would change it.
        Check(uint.MaxValue, 3000000000u, 0u);
    }

    [Fact]
    public void TsvAndCsvRowsReadAsTheTableLoadersReadThem()
    {
        // A header row and two data rows, ending in CRLF. 12345678901 is outside the int range, so
        // only GetLong can read it.
        string tsv = "id\tname\tspeed\tboss\tgold\r\n1\tSlime\t0.5\tfalse\t100\r\n2\tBig Ogre\t1.25\ttrue\t12345678901\r\n";
        // The same table is turned into CSV by swapping tabs for commas, which loses nothing
        // because no field holds a comma. Each converted list is wrapped under a key, because
        // GetJSONList reads a list out of an object.
        foreach (string json in new[] { JSONObject.TsvToJson(tsv), JSONObject.CsvToJson(tsv.Replace('\t', ',')) })
        {
            List<JSONObject> rows = new JSONObject("{\"MonsterTable\" : " + json + "}").GetJSONList("MonsterTable");
            Assert.Equal(2, rows.Count);
            Assert.Equal(2, rows[1].GetInt("id"));
            Assert.Equal("Big Ogre", rows[1].GetString("name"));
            // The same "speed" column is read as a float in one row and as a double in the other.
            Assert.Equal(1.25f, rows[1].GetFloat("speed"));
            Assert.Equal(0.5, rows[0].GetDouble("speed"));
            Assert.True(rows[1].GetBoolean("boss"));
            Assert.Equal(12345678901L, rows[1].GetLong("gold"));
            // The gold column holds numbers, but GetString still returns the cell's text.
            Assert.Equal("100", rows[0].GetString("gold"));   // a number read as text
        }

        // quoted, with quotes inside, a capitalised boolean, NaN, a decimal comma under a culture that writes one
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes a decimal comma. The finally block puts the culture back whatever the
        // asserts do, so later tests still run under the original culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            // The rows end in LF only. A quoted cell may hold a comma, and a doubled quote inside
            // quotes stands for a single quote.
            JSONObject row = new JSONObject("{\"t\" : " + JSONObject.TsvToJson("name\tsay\tboss\tspeed\trate\n\"Big, Ogre\"\t\"he said \"\"hi\"\"\"\tTrue\tNaN\t1,5\n") + "}").GetJSONList("t")[0];
            // "NaN" and "1,5" come back as their original text and are not turned into numbers.
            Assert.Equal(new[] { "Big, Ogre", "he said \"hi\"", "NaN", "1,5" }, new[] { row.GetString("name"), row.GetString("say"), row.GetString("speed"), row.GetString("rate") });
            Assert.True(row.GetBoolean("boss"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void SerializedRecordsParseBackWithTheirNestedValues()
    {
        // as UserRecord.ExportData/RestoreData and JSON.post use it
        string text = JSONObject.Serialize(new Dictionary<string, object> {
            { "Hunter", "3/1/0/\"q\"/사냥꾼" },
            { "result", new Dictionary<string, object> { { "status", 200 }, { "success", true } } },
            { "counts", new List<object> { 1, 20000000000L } },
            { "names", new List<object> { "a", "b" } },
        });
        // The serialized text holds quotes, slashes, Korean text, a nested object, and lists of
        // numbers and strings.
        JSONObject back = new JSONObject(text);
        Assert.Equal("3/1/0/\"q\"/사냥꾼", back.GetString("Hunter"));
        Assert.Equal(200, back.GetJSONObject("result").GetInt("status"));
        Assert.True(back.GetJSONObject("result").GetBoolean("success"));
        // The int 1 and the long 20000000000 both come back as longs.
        Assert.Equal(new List<long> { 1, 20000000000L }, back.GetLongList("counts"));
        Assert.Equal(new List<string> { "a", "b" }, back.GetStringList("names"));
        // ToString must give back the exact serialized text, so key order and formatting survive
        // the round trip.
        Assert.Equal(text, back.ToString());
    }

    [Fact]
    public void AMissingKeyOrUnreadableTextGivesTheDefaults()
    {
        // A valid object that lacks the key and text that cannot be parsed must give the same
        // defaults.
        foreach (JSONObject o in new[] { new JSONObject("{\"present\":1}"), new JSONObject("not json") })
        {
            Assert.Null(o.Get("absent"));
            Assert.Equal(0, o.GetInt("absent"));
            Assert.Equal(7, o.GetInt("absent", 7));
            Assert.Equal(0L, o.GetLong("absent"));
            Assert.False(o.GetBoolean("absent"));
            Assert.Null(o.GetString("absent"));
            Assert.Equal("-", o.GetString("absent", "-"));
            Assert.Null(o.GetJSONObject("absent"));
            Assert.Null(o.GetJSONList("absent"));
            Assert.Null(o.GetIntList("absent"));
        }
        // Text that could not be parsed prints as an empty string.
        Assert.Equal("", new JSONObject("not json").ToString());
    }

    [Fact]
    public void PostSendsItsParamsAndHandsTheServersResultToTheCallback()
    {
        // The whole exchange is repeated once with no encryption and once with each of two Aes
        // types.
        foreach (Aes.Type type in new[] { Aes.Type.None, Aes.Type.Default, Aes.Type.Simple })
        {
            // the server reads the request in the caller's encryption and answers in it
            using Server server = new Server((request, body) =>
            {
                // When encrypted, the body is Base64 text of the Aes ciphertext, so it is decoded
                // before it is decrypted.
                if (type != Aes.Type.None) Aes.Decrypt(Convert.FromBase64String(Encoding.UTF8.GetString(body)), type, out body);
                JSONObject sent = new JSONObject(Encoding.UTF8.GetString(body));
                string reply = JSONObject.Serialize(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
                    { "status", 200 }, { "success", true }, { "timeStamp", 1500000000000L },
                    { "user", sent.GetString("user") }, { "stage", sent.GetInt("stage") } } } });
                // The reply is encoded the same way as the request, as Base64 of the Aes
                // ciphertext, or plain when the type is None.
                return (200, type == Aes.Type.None ? reply : Convert.ToBase64String(Aes.Encrypt(Encoding.UTF8.GetBytes(reply), type)));
            });
            List<(HttpManager.HttpStatus, JSONObject)> calls = new List<(HttpManager.HttpStatus, JSONObject)>();
            // Post takes the request params, a callback and the encryption type.
            JSON.post(server.url, new Dictionary<string, object> { { "user", "사냥꾼" }, { "stage", 12 } }, (s, d) => calls.Add((s, d)), type);
            FramesUntil(() => calls.Count > 0);
            var (status, result) = Assert.Single(calls);
            Assert.Equal(HttpManager.HttpStatus.Ok, status);
            Assert.Equal("사냥꾼", result.GetString("user"));
            Assert.Equal(12, result.GetInt("stage"));
            // The reply carries a timeStamp of 1500000000000 ms. The game clock must land within
            // 60 s after it.
            Assert.InRange(Timef.timestamp - 1500000000000L, 0, 60000);   // the game's clock follows the server's
        }
    }

    [Fact]
    public void PostAnswersAnErrorStatusOrABadReplyWithoutAResult()
    {
        (int, string) answer = (500, "boom");
        using Server server = new Server((request, body) => answer);
        List<(HttpManager.HttpStatus, JSONObject)> calls = new List<(HttpManager.HttpStatus, JSONObject)>();
        (HttpManager.HttpStatus, JSONObject) Post()
        {
            calls.Clear();
            JSON.post(server.url, new Dictionary<string, object> { { "user", "a" } }, (s, d) => calls.Add((s, d)), Aes.Type.Default);
            FramesUntil(() => calls.Count > 0);
            // Five more frames after the first callback give a second callback time to show up,
            // and Assert.Single then rejects it.
            Frames(5);
            return Assert.Single(calls);
        }
        // A 500 status gives Unknown and no data at all.
        Assert.Equal((HttpManager.HttpStatus.Unknown, null), Post());
        answer = (200, "{\"result\":\"not an object\"}");
        // A 200 reply whose result is not an object is also treated as a failure.
        Assert.Equal((HttpManager.HttpStatus.Unknown, null), Post());
        answer = (200, "<html>down for maintenance</html>");
        // Text that is not JSON under a 200 status still counts as Ok, but the object it returns
        // has null Data.
        var (status, data) = Post();
        Assert.Equal(HttpManager.HttpStatus.Ok, status);
        Assert.Null(data.Data);

        // an unauthorized result is posted again; a success with entities reaches the caller whole
        int posts = 0;
        using Server retry = new Server((request, body) => ++posts == 1 ? (200, "{\"result\":{\"status\":401,\"success\":false}}")
            : (200, "{\"result\":{\"status\":200,\"success\":true},\"entities\":[{\"id\":7}]}"));
        // The first reply reports status 401 and the second reports success, so one post must end
        // in two requests and a single callback.
        calls.Clear();
        JSON.post(retry.url, new Dictionary<string, object> { { "user", "a" } }, (s, d) => calls.Add((s, d)), Aes.Type.Default);
        FramesUntil(() => calls.Count > 0);
        Assert.Equal(2, posts);
        Assert.Equal(7, Assert.Single(calls).Item2.GetJSONList("entities")[0].GetInt("id"));

        // below JSON, the status code itself reaches the caller
        answer = (404, "gone");
        // Ok is used as the "not yet" marker, which works only because every status expected here
        // differs from Ok.
        HttpManager.HttpStatus raw = HttpManager.HttpStatus.Ok;
        byte[] rawData = new byte[1];
        // This is the byte-array overload of HttpManager.Post, below the JSON layer.
        HttpManager.Post(server.url, new byte[] { 1 }, (s, d) => { raw = s; rawData = d; });
        FramesUntil(() => raw != HttpManager.HttpStatus.Ok);
        Assert.Equal(HttpManager.HttpStatus.NotFound, raw);
        // rawData starts out non-null, so a null here proves the callback set it.
        Assert.Null(rawData);
        answer = (502, "bad gateway");                              // a status it has no name for is no success
        // The marker is reset so the next wait starts over.
        raw = HttpManager.HttpStatus.Ok;
        HttpManager.Post(server.url, new byte[] { 1 }, (s, d) => raw = s);
        FramesUntil(() => raw != HttpManager.HttpStatus.Ok);
        Assert.Equal(HttpManager.HttpStatus.Unknown, raw);
    }

    [Fact]
    public void HttpManagerGetsWithAQueryAndPostsAFormInTurn()
    {
        using Server server = new Server((request, body) => (200, request.HttpMethod + " " + request.Url.Query + " " + Encoding.UTF8.GetString(body)));
        List<string> replies = new List<string>();
        // The query is built from the dictionary, and the space in "a b" is encoded as '+'.
        HttpManager.Get(server.url, new Dictionary<string, string> { { "id", "7" }, { "name", "a b" } }, (s, d) => replies.Add(s + " " + Encoding.UTF8.GetString(d)));
        HttpManager.Post(server.url, new Dictionary<string, string> { { "id", "8" } }, (s, d) => replies.Add(s + " " + Encoding.UTF8.GetString(d)));
        FramesUntil(() => replies.Count == 2);
        // The GET has an empty body, which leaves a trailing space. The POST has no query, which
        // leaves two spaces. The list order shows that the GET completed before the POST.
        Assert.Equal(new[] { "Ok GET ?id=7&name=a+b ", "Ok POST  id=8" }, replies);
    }

    // the frames of the engine loop, with the request running in the background, until the callback has come
    static void FramesUntil(Func<bool> arrived)
    {
        // At most 1000 rounds of one frame and a 10 ms sleep, which is roughly ten seconds.
        for (int i = 0; i < 1000 && !arrived(); i++)
        {
            Frames(1);
            Thread.Sleep(10);
        }
        // The final check gives a clear failure message if nothing arrived in time.
        Assert.True(arrived(), "no callback within the frames");
    }

    // a server on a free loopback port; answer turns each request and its body into a status and a reply text
    sealed class Server : IDisposable
    {
        /// <summary>
        /// The listener is owned by the Server, and Dispose closes it.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// The full prefix, including "/api/", which the clients post to.
        /// </summary>
        public readonly string url;

        public Server(Func<HttpListenerRequest, byte[], (int, string)> answer)
        {
            // Port 0 makes the OS pick a free port. The probe only reads that port number and is
            // stopped before the listener binds it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // HttpListener prefixes must end with '/'.
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/api/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // The request loop runs on a pool thread until the listener closes.
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once Dispose has closed the listener, and that ends
                    // the loop.
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    MemoryStream body = new MemoryStream();
                    // The whole body is read before answer is called, so the delegate gets
                    // complete bytes.
                    context.Request.InputStream.CopyTo(body);
                    (int status, string text) = (500, "");
                    // If answer throws, the reply is status 500 with the exception message as its
                    // text.
                    try { (status, text) = answer(context.Request, body.ToArray()); } catch (Exception e) { text = e.Message; }
                    byte[] reply = Encoding.UTF8.GetBytes(text);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    // Closing the response sends it to the client.
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Closing the listener ends the background loop through the exception caught above.
        /// </summary>
        public void Dispose() { listener.Close(); }
    }
}
