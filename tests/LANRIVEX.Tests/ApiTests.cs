/*
 * Runs the web-request layer against a local HttpListener on 127.0.0.1. WithServer starts the
 * listener, resets EngineLoop, sets up WebRequestManager with no headers, and restores the
 * LANRIVEX_SERVER variable afterward. ServeOnce answers one request with a MessagePack reply built
 * by Map and Pack, and returns the request so a test can check its method, path and headers. The
 * tests send a request through WebRequestManager and pump frames until its success or failure
 * callback has run. They then check the parsed response, the error code and the error action.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Belterio.Serialization;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using MessagePack;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ApiTests
{
    /// <summary>
    /// Serializing as object writes the dictionaries from Map, nested or inside arrays, as
    /// MessagePack maps with string keys.
    /// </summary>
    static byte[] Pack(object map)
    {
        return MessagePackSerializer.Serialize<object>(map);
    }

    /// <summary>
    /// Arguments alternate key and value, and keys must be strings. An odd count throws
    /// IndexOutOfRangeException at the last key, and a repeated key keeps its last value.
    /// </summary>
    static Dictionary<string, object> Map(params object[] keyValues)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        for (int i = 0; i < keyValues.Length; i += 2)
            map[(string)keyValues[i]] = keyValues[i + 1];
        return map;
    }

    /// <summary>Serves one request on 127.0.0.1 with the given reply; returns what it saw.</summary>
    static Task<HttpListenerRequest> ServeOnce(HttpListener listener, byte[] reply)
    {
        // GetContext blocks until a request arrives, so it runs on a pool thread while the test
        // thread pumps frames. It serves one request only; a second request to the listener gets
        // no reply.
        return Task.Run(() =>
        {
            HttpListenerContext c = listener.GetContext();
            c.Response.OutputStream.Write(reply, 0, reply.Length);
            c.Response.Close();
            return c.Request;
        });
    }

    static void WithServer(Action<HttpListener, int> test)
    {
        string saved = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        using (HttpListener listener = new HttpListener())
        {
            // For example, process id 12345 gives 12345 % 1000 = 345, so port 19345. Ports stay
            // within 19000–19999.
            int port = 19000 + Environment.ProcessId % 1000;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // EngineLoop is reset here and again in finally, so each test runs between two
                // resets even when it throws.
                EngineLoop.Reset();
                WebRequestManager.Setup(new GameObject("WebRequester"));
                WebRequestManager.ClearHeaders();
                test(listener, port);
            }
            finally
            {
                // This runs even when the test fails. A saved value of null removes the variable,
                // so it does not leak into later tests.
                Environment.SetEnvironmentVariable("LANRIVEX_SERVER", saved);
                EngineLoop.Reset();
            }
        }
    }

    [Fact]
    public void ConstantList_IsPostedToTheServerWithTheLoginHeadersAndItsReplyRead()
    {
        WithServer((listener, port) =>
        {
            Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + port);
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", "login-1");
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", WebRequestManager.SHA256("password" + "hashkey"));
            // The listener is already started, so the request waits for GetContext even if the
            // task starts late. The reply wraps a "strings" array and an "integers" array under
            // "response".
            Task<HttpListenerRequest> seen = ServeOnce(listener, Pack(Map("response", Map(
                "strings", new object[] { Map("key", "version", "value", "12") },
                "integers", new object[] { Map("key", "friendship.maximum", "value", 50) }))));

            ApiConstantList api = new ApiConstantList();
            bool completed = false;
            bool failed = false;
            api.Initialize(ApiErrorConfig.eSCREENID.TITLE_LOGIN, data => completed = true, (data, action) => failed = true);
            WebRequestManager.WebRequest(api);
            // The wait ends on either callback, so a failed request does not stall the test;
            // Assert.True(completed) then reports it.
            GameFixture.Pump(() => completed || failed);

            Assert.True(completed);
            // Result blocks until ServeOnce's task returns. Since the reply has been read, the
            // response is closed and the task is finishing.
            Assert.Equal("POST", seen.Result.HttpMethod);
            Assert.EndsWith("/constant/list", seen.Result.Url.AbsolutePath);
            Assert.Equal("login-1", seen.Result.Headers["X-OSG-LOGIN-CODE"]);
            // X-OSG-HASH is the SHA-256 of password + hash key, in lower-case hex.
            Assert.Equal("098f789107b00c8aad891888e50a3a9f3cf6cad2f7760604e4d677026f3fb7e1", seen.Result.Headers["X-OSG-HASH"]);
            Assert.Equal(0, api.m_errorCode);
            Assert.Equal("12", api.ApiResponse.Value.Strings[0].Value);
            Assert.Equal("friendship.maximum", api.ApiResponse.Value.Integers[0].Key);
            Assert.Equal(50, api.ApiResponse.Value.Integers[0].Value);
        });
    }

    [Fact]
    public void Errors_TakeTheActionOfTheirApiErrorConfigRow()
    {
        WithServer((listener, port) =>
        {
            // chat/channel answers error 1000: the row CHAT_FOR_NO_BATTLE,1000 says CANCEL, which
            // is not fatal, so ChatTask's own handling of 1000 is all that happens.
            Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + port);
            // The task is not awaited; only the chat request reaches this listener.
            ServeOnce(listener, Pack(Map("error_code", 1000)));
            ApiChatChannel chat = new ApiChatChannel();
            ApiErrorConfig.eACTION? chatAction = null;
            chat.Initialize(ApiErrorConfig.eSCREENID.CHAT_FOR_NO_BATTLE, data => { }, (data, action) => chatAction = action);
            WebRequestManager.WebRequest(chat);
            GameFixture.Pump(() => chatAction != null);

            Assert.Equal(ApiErrorConfig.eACTION.CANCEL, chatAction);
            Assert.Equal(1000, chat.m_errorCode);
            Assert.Equal(1000, chat.Response.ErrorCode);
            Assert.False(WebRequestManager.IsEmergenceFatalApiError);

            // Without LANRIVEX_SERVER nothing is sent: a network error, routed by the title's row.
            Environment.SetEnvironmentVariable("LANRIVEX_SERVER", null);
            ApiConstantList title = new ApiConstantList();
            ApiErrorConfig.eACTION? titleAction = null;
            title.Initialize(ApiErrorConfig.eSCREENID.TITLE_BEFORE, data => { }, (data, action) => titleAction = action);
            WebRequestManager.WebRequest(title);
            GameFixture.Pump(() => titleAction != null);

            Assert.Equal(ApiErrorConfig.eACTION.CANCEL, titleAction);
            Assert.Equal(WebRequestManager.ERROR_CODE_NETWORK, title.m_errorCode);
            Assert.True(title.GetWaitObject().IsError());
        });
    }

    [Fact]
    public void Serializer_RequiresKeysThatAreNotOptionalAndKeepsDefaultsForOptionalOnes()
    {
        // No server is needed here: the bytes go straight to the serializer.
        MsgPackSerializer serializer = new MsgPackSerializer();

        // An error reply has no "response" (optional): Value stays null, the error code is read.
        ConstantListResponse error = serializer.Deserialize<ConstantListResponse>(Pack(Map("error_code", 187)));
        Assert.Null(error.Value);
        Assert.Equal(187, error.ErrorCode);

        // ConstantInteger's "value" is written [SerializeInfo("value")]: required.
        Assert.Throws<MessagePackSerializationException>(() =>
            serializer.Deserialize<ConstantListResponse>(Pack(Map("response", Map(
                "strings", new object[0],
                "integers", new object[] { Map("key", "x") })))));
    }
}
