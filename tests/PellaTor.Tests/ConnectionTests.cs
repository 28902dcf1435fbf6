using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PellaTor.Class;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PellaTor.Tests
{
    /// <summary>
    /// c_Connection against a loopback listener that records each request and answers with a
    /// given status and body.
    /// </summary>
    public class ConnectionTests : IDisposable
    {
        readonly HttpListener oListener = new HttpListener();
        readonly string sBase;
        /// <summary>
        /// Parts of the last request, filled in by Answer for the asserts.
        /// </summary>
        string sMethod, sUrl, sBody, sContentType, sToken;

        public ConnectionTests()
        {
            TestHome.Use();
            // Each instance gets its own port, so one test's listener never answers another test's
            // requests.
            sBase = "http://127.0.0.1:" + FreePort() + "/";
            oListener.Prefixes.Add(sBase);
            oListener.Start();
            // c_Connection builds every request URL from this static base, so the paths asserted
            // below start with /v1/client/.
            c_Config.ApiUrl = sBase + "v1/client/";
        }

        public void Dispose() => oListener.Close();

        static int FreePort()
        {
            // Binding port 0 makes the system choose a free port; stopping the TcpListener
            // releases it for the HttpListener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Serves exactly one request: it records the method, raw URL, content type, Token header
        /// and body, then sends back the given status and a UTF-8 body.
        /// </summary>
        async Task Answer(int status, string body)
        {
            var ctx = await oListener.GetContextAsync();
            sMethod = ctx.Request.HttpMethod;
            sUrl = ctx.Request.RawUrl;
            sContentType = ctx.Request.ContentType;
            sToken = ctx.Request.Headers["Token"];
            sBody = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            byte[] b = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }

        static List<c_KeyValue> Params(params string[] kv)
        {
            var l = new List<c_KeyValue>();
            // Arguments are read as key and value pairs, so Params("Id", "5") gives one pair; an
            // odd count throws at kv[i + 1].
            for (int i = 0; i < kv.Length; i += 2) l.Add(new c_KeyValue { Key = kv[i], Value = kv[i + 1] });
            return l;
        }

        [Fact]
        public async Task Get_sends_encoded_query_and_reads_the_envelope()
        {
            // Answer is started without being awaited, so the listener is already waiting when the
            // request goes out; both are awaited afterwards.
            var served = Answer(200, "{\"code\":200,\"success\":true,\"message\":\"\",\"data\":[{\"Id\":7}],\"data_count\":1,\"error\":null}");
            c_JsonResult r = await new c_Connection().Response_Get("site/search", Params("Search", "plaza & co", "Lang", "1"));
            await served;

            Assert.Equal("GET", sMethod);
            // The query is percent-encoded: spaces become %20 and the ampersand becomes %26, so it
            // cannot split the Search value.
            Assert.Equal("/v1/client/site/search?Search=plaza%20%26%20co&Lang=1", sUrl);
            Assert.True(r.success);
            // Whitespace is stripped because the data field may be re-serialized with indentation.
            Assert.Equal("[{\"Id\":7}]", r.data.ToString().Replace(" ", "").Replace("\n", "").Replace("\r", ""));
        }

        [Fact]
        public async Task Post_sends_a_form_body_with_the_stored_token()
        {
            new c_User().Local_CreateTable();
            // The token stored in the local user table is what the Token header must carry.
            new c_User().Local_Insert(e_User.Token, "T0K");
            var served = Answer(200, "{\"code\":463,\"success\":false,\"message\":\"wrong\",\"data\":null}");
            c_JsonResult r = await new c_Connection().Response_Post("user/login", Params("Email", "a+b@x.example", "Password", "p w"));
            await served;
            // Cleaning up before the asserts keeps the token from leaking into later tests if an
            // assert fails.
            new c_User().Local_DeleteAll();

            Assert.Equal("POST", sMethod);
            Assert.StartsWith("application/x-www-form-urlencoded", sContentType);
            // The body is form-encoded: + becomes %2B, @ becomes %40, and the space in "p w"
            // becomes +.
            Assert.Equal("Email=a%2Bb%40x.example&Password=p+w", sBody);
            Assert.Equal("T0K", sToken);
            Assert.False(r.success);
            // A refusal in the envelope comes back as is, with success false and the server's code
            // 463.
            Assert.Equal(463, r.code);
        }

        [Fact]
        public async Task Delete_puts_no_body_and_multipart_carries_the_file()
        {
            var served = Answer(200, "{\"code\":200,\"success\":true}");
            await new c_Connection().Response_Delete("user/5", new List<c_KeyValue>());
            await served;
            Assert.Equal("DELETE", sMethod);
            // An empty parameter list leaves no ? on the URL.
            Assert.Equal("/v1/client/user/5", sUrl);

            string file = Path.Combine(Path.GetTempPath(), "pellator_photo.jpg");
            File.WriteAllText(file, "JPEGDATA");
            served = Answer(200, "{\"code\":200,\"success\":true}");
            c_JsonResult r = await new c_Connection().Response_MultipartPost("user/update", Params("Id", "5"),
                new Plugin.Media.Abstractions.MediaFile(file, () => File.OpenRead(file)));
            await served;
            Assert.True(r.success);
            Assert.StartsWith("multipart/form-data", sContentType);
            Assert.Contains("JPEGDATA", sBody);
            // The multipart body carries both the file's bytes and the Id field.
            Assert.Contains("name=Id", sBody);
        }

        [Fact]
        public async Task Failures_give_success_false_never_null()
        {
            // The first failure case is a 500 status whose body is not JSON.
            var served = Answer(500, "<html>server error</html>");
            c_JsonResult r = await new c_Connection().Response_Get("config", Params("Lang", "en"));
            await served;
            Assert.NotNull(r);
            Assert.False(r.success);

            // With the listener stopped, the next call cannot connect; this is the second failure
            // case.
            oListener.Stop();
            r = await new c_Connection().Response_Post("panic", Params("User", "1"));
            Assert.NotNull(r);
            Assert.False(r.success);
            Assert.Null(r.data);
            // Response_Get_Directions behaves differently: on a failed connection it returns null
            // rather than an envelope.
            Assert.Null(await new c_Connection().Response_Get_Directions("json", Params("origin", "1,1")));
        }
    }
}

namespace PellaTor.Tests
{
    /// <summary>
    /// c_Connection and the API stand-in agree end to end, one call of each verb.
    /// </summary>
    public class ConnectionApiTests
    {
        [Fact]
        public async Task Each_verb_reaches_the_stand_in_and_its_answer_reads_back()
        {
            TestHome.Use();
            c_Config.ApiUrl = AppSession.ApiUrl + "v1/client/";
            var o = new c_Connection();
            string email = "verbs" + System.Guid.NewGuid().ToString("N") + "@pellator.example";

            c_JsonResult r = await o.Response_Get("config", new List<c_KeyValue> { new c_KeyValue { Key = "Lang", Value = "en" } });
            Assert.Equal("2.1.0.2", Newtonsoft.Json.JsonConvert.DeserializeObject<List<c_SystemConfiguration>>(r.data.ToString())[0].Version);

            // The password holds a space and an ampersand, so the later login succeeds only if
            // both survive form encoding.
            r = await o.Response_Post("user/register", new List<c_KeyValue> {
                new c_KeyValue { Key = "Name", Value = "Eva" }, new c_KeyValue { Key = "LastName", Value = "Verbs" },
                new c_KeyValue { Key = "Email", Value = email }, new c_KeyValue { Key = "Password", Value = "pw 1&2" },
                new c_KeyValue { Key = "Type", Value = "0" }, new c_KeyValue { Key = "Img", Value = "" } });
            c_User user = Newtonsoft.Json.JsonConvert.DeserializeObject<c_User>(r.data.ToString());
            Assert.Equal(email, user.Email);

            // Response_Put takes a third argument, which is passed here as its default value.
            r = await o.Response_Put("user/update", new List<c_KeyValue> { new c_KeyValue { Key = "Id", Value = user.Id.ToString() }, new c_KeyValue { Key = "Name", Value = "Evita" } }, default);
            Assert.True(r.success);
            string file = Path.Combine(Path.GetTempPath(), "pellator_avatar.jpg");
            File.WriteAllText(file, "JPEG");
            r = await o.Response_MultipartPost("user/update", new List<c_KeyValue> { new c_KeyValue { Key = "Id", Value = user.Id.ToString() }, new c_KeyValue { Key = "LastName", Value = "Multi" } },
                new Plugin.Media.Abstractions.MediaFile(file, () => File.OpenRead(file)));
            Assert.True(r.success);
            r = await o.Response_Get("user/" + user.Id, new List<c_KeyValue>());
            user = Newtonsoft.Json.JsonConvert.DeserializeObject<c_User>(r.data.ToString());
            // The full name shows both updates landed: the Put changed Name to Evita and the
            // multipart post changed LastName to Multi.
            Assert.Equal("Evita Multi", user.Name + " " + user.LastName);

            r = await o.Response_Post("user/login", new List<c_KeyValue> { new c_KeyValue { Key = "Email", Value = email }, new c_KeyValue { Key = "Password", Value = "pw 1&2" } });
            Assert.True(r.success);

            Assert.True((await o.Response_Delete("user/" + user.Id, new List<c_KeyValue>())).success);
            // After the delete, fetching the same user must fail.
            Assert.False((await o.Response_Get("user/" + user.Id, new List<c_KeyValue>())).success);
        }
    }
}
