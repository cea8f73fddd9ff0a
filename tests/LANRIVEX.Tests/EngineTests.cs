/*
 * Drives the engine frame by frame through EngineLoop.Step, with the mouse set through Input, and
 * checks what results: a camera turned by a drag, a log line from a button tap, the option flags,
 * web requests sent to a local server, and asset bundles read from a folder. Each test calls
 * EngineLoop.Reset at its start and end, so no objects or frame callbacks carry over to the next
 * test. The tests that set LANRIVEX_SERVER or LANRIVEX_RESOURCES put back the earlier value in a
 * finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one after another, because they share the static frame
/// loop, Input and process environment variables.
/// </summary>
[Collection("Engine")]
public class EngineTests
{
    static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Step();
    }

    /// <summary>Steps frames until the download has ended (its result arrives on the frame loop).</summary>
    static void Finish(WWW www)
    {
        // The cap of 300 steps with a 10 ms pause ends the wait after about three seconds. If the
        // download is still running then, the caller's assertions see it unfinished.
        for (int i = 0; i < 300 && !www.isDone; i++)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(10);
        }
    }

    [Fact]
    public void ArtTestCameraControl_TurnsTheCameraByADrag()
    {
        EngineLoop.Reset();
        GameObject camera = new GameObject("Camera");
        camera.AddComponent<Art_Test_Camera_Control>();

        // The first frame with the button down only records where the drag starts, so the angles
        // stay at zero.
        Input.SetMousePosition(new Vector3(100f, 100f, 0f));
        Input.SetMouseButton(0, true);
        Frames(1);
        Assert.Equal(Vector3.zero, camera.transform.eulerAngles);

        // 50 px right and 20 px up turn 10 degrees about Y and 4 about X.
        Input.SetMousePosition(new Vector3(150f, 120f, 0f));
        Frames(1);
        Vector3 turned = camera.transform.eulerAngles;
        // The third argument is the precision: the values must match to 3 decimal places.
        Assert.Equal(4f, turned.x, 3);
        Assert.Equal(10f, turned.y, 3);

        // Released, the pointer moves the camera no more.
        Input.SetMouseButton(0, false);
        // The release must be seen in a frame of its own before the pointer moves. The two frames
        // that follow show that no later frame turns the camera.
        Frames(1);
        Input.SetMousePosition(new Vector3(400f, 400f, 0f));
        Frames(2);
        Assert.Equal(turned, camera.transform.eulerAngles);
        EngineLoop.Reset();
    }

    [Fact]
    public void ForTestLinkSDK_AButtonAnswersATapAtThePointer()
    {
        EngineLoop.Reset();
        System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
        // Collects the text of every log message, so the tap's log line can be found after the
        // loop is reset.
        Application.LogCallback onLog = (condition, stackTrace, type) => log.Add(condition);
        Application.logMessageReceived += onLog;
        new GameObject("ForTestLinkSDK").AddComponent<ForTestLinkSDK>();
        // One frame lets the component set itself up before the tap.
        Frames(1);

        // "Purchase:BuyItem1", the second column's fifth button: x 340 to 640, y 500 to 600 from the top.
        Input.SetMousePosition(new Vector3(490f, Screen.height - 550f, 0f));
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Frames(2);
        // The handler is removed before the assertion, so it does not outlive the test even when
        // the assertion fails.
        Application.logMessageReceived -= onLog;
        EngineLoop.Reset();
        Assert.Contains(log, l => l.StartsWith("[Link] result =CANCELED, gameInfo ={\"cp\":100,"));
    }

    [Fact]
    public void SROptions_SetsTheLoggerAndTheTutorialFlags()
    {
        // Saves the stored tutorial value so it can be put back at the end, because the flags
        // change persisted storage.
        int saved = LANRIVEX.Utils.TerminalStorageParamator.Load("tutorial", 0);
        string shown = null;
        // Keeps only the Flags text read at the latest property change, so its final value is the
        // state after the reset.
        SROptionsPropertyChanged onChanged = (sender, name) => shown = SROptions.Current.Flags;
        SROptions.Current.PropertyChanged += onChanged;
        SROptions.Current.UseUnityLogger = false;
        bool logger = TriLogger.IsUnityLogger;
        SROptions.Current.UseUnityLogger = true;
        SROptions.Current.EnableTutorialFlags();
        // Copies the enabled state now, because the reset that follows overwrites shown.
        string enabled = shown;
        SROptions.Current.ResetTutorialFlags();
        SROptions.Current.PropertyChanged -= onChanged;
        LANRIVEX.Utils.TerminalStorageParamator.Save("tutorial", saved);

        Assert.False(logger);
        // FINISHED is TRAINING_FINISH under another name: its bit is listed twice.
        Assert.Equal("[0, 1, 2, 3, 4, 5, 5, ]", enabled);
        Assert.Equal("[]", shown);
    }

    [Fact]
    public void WWW_ReachesOnlyTheLocalServer()
    {
        string saved = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
        using (HttpListener listener = new HttpListener())
        {
            // Derives a port from 18000 to 18999 from the process id, which makes two test
            // processes less likely to take the same port.
            int port = 18000 + Environment.ProcessId % 1000;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The listener answers exactly one request, echoing its path and query back in the
            // body.
            Task<string> seen = Task.Run(() =>
            {
                HttpListenerContext c = listener.GetContext();
                string asked = c.Request.Url.PathAndQuery;
                byte[] body = System.Text.Encoding.UTF8.GetBytes("ok " + asked);
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
                return asked;
            });
            try
            {
                EngineLoop.Reset();
                // A named outside host goes to LANRIVEX_SERVER with the same path and query.
                Environment.SetEnvironmentVariable("LANRIVEX_SERVER", "http://127.0.0.1:" + port);
                WWW www = new WWW("https://cdn.lanrivex.example/bundles/Android/AssetBundle-Android?time=1");
                Finish(www);
                Assert.Null(www.error);
                // Result blocks until the listener's task has returned the requested path.
                Assert.Equal("/bundles/Android/AssetBundle-Android?time=1", seen.Result);
                Assert.Equal("ok /bundles/Android/AssetBundle-Android?time=1", www.text);

                // Without the setting a request to an outside host fails and contacts nothing.
                Environment.SetEnvironmentVariable("LANRIVEX_SERVER", null);
                WWW refused = new WWW("https://cdn.lanrivex.example/x");
                Finish(refused);
                Assert.False(string.IsNullOrEmpty(refused.error));
                Assert.Null(refused.assetBundle);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANRIVEX_SERVER", saved);
                EngineLoop.Reset();
            }
        }
    }

    [Fact]
    public void AssetBundles_ComeFromTheResourcesFolder()
    {
        string saved = Environment.GetEnvironmentVariable("LANRIVEX_RESOURCES");
        // A new folder name made from a GUID keeps separate runs from sharing files.
        string resources = Path.Combine(Path.GetTempPath(), "lanrivex-bundles-" + Guid.NewGuid().ToString("N"));
        // Files are laid out as AssetBundles, then the bundle name, then the asset's path inside
        // the bundle.
        string tableDir = Path.Combine(resources, "AssetBundles", "tables.unity3d", "Assets", "AssetBundle_Resources", "Data");
        Directory.CreateDirectory(tableDir);
        File.WriteAllText(Path.Combine(tableDir, "Item.txt"), "id,name\n1,sword\n");
        try
        {
            Environment.SetEnvironmentVariable("LANRIVEX_RESOURCES", resources);
            EngineLoop.Reset();
            File.WriteAllText(Path.Combine(resources, "AssetBundle-Android"), "");
            WWW manifestRequest = new WWW("file://" + Path.Combine(resources, "AssetBundle-Android"));
            Finish(manifestRequest);
            AssetBundleManifest manifest = manifestRequest.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            Assert.Equal(new[] { "tables.unity3d" }, manifest.GetAllAssetBundles());

            // A bundle of the folder is cached: it opens without a download.
            Hash128 hash = manifest.GetAssetBundleHash("tables.unity3d");
            string url = "https://cdn.lanrivex.example/Android/tables.unity3d";
            Assert.True(Caching.IsVersionCached(url, hash));
            // A query added to the URL still opens the cached bundle, and it is done at once,
            // without stepping frames.
            WWW www = WWW.LoadFromCacheOrDownload(url + "?hash=" + hash, hash);
            Assert.True(www.isDone);
            AssetBundle bundle = www.assetBundle;

            // Asset names are given in lower case, but they still find the file named Item.txt in
            // the folder named Data.
            Assert.Equal("id,name\n1,sword\n", bundle.LoadAsset<TextAsset>("assets/assetbundle_resources/data/item.txt").text);
            Assert.Null(bundle.LoadAsset<TextAsset>("assets/assetbundle_resources/data/missing.txt"));
            // No icon file is written, yet a texture comes back named after the file name in the
            // path.
            Texture2D icon = bundle.LoadAsset<Texture2D>("assets/assetbundle_resources/itemicons/ic_1_2.png");
            Assert.Equal("ic_1_2", icon.name);

            // A changed bundle is no longer the cached version.
            File.WriteAllText(Path.Combine(tableDir, "Item.txt"), "id,name\n1,axe\n");
            // The hash follows the bundle's content, so changing Item.txt changes it.
            Assert.False(Caching.IsVersionCached(url, hash));
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANRIVEX_RESOURCES", saved);
            Directory.Delete(resources, true);
            EngineLoop.Reset();
        }
    }
}
