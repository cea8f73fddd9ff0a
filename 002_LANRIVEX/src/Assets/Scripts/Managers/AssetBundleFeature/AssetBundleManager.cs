/*
 * Loads Unity asset bundles from the cache or by download, counts references to them, and hands
 * out assets from them. A load request runs LoadAssetBundleInternal. On first use it sets up
 * caching and the manifest. It registers a LoadedAssetBundle entry in LoadedAssetBundles before
 * downloading, so parallel requests wait on that entry, and it walks the manifest's dependencies
 * with a visited list shared across the request. UnloadAssetBundle walks the same dependencies,
 * releasing one reference each, and drops entries at zero. Further coroutines prefetch bundles
 * into the cache, list which bundles need downloading, and keep the character bundle list in step
 * with equipment by diffing old and new name lists.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Task;

namespace Assets.Scripts.Managers.AssetBundleFeature
{
	public class AssetBundleManager : MonoBehaviour
	{
		#region AssetBundleInfoClasses
		/// <summary>
		/// Dictionary entry for one bundle path: a count of outstanding requests plus the loaded
		/// bundle, which stays null while its download is still running and after its count reaches
		/// zero.
		/// </summary>
		public class LoadedAssetBundle
		{
			public LoadedAssetBundle(string[] dependencies)
			{
				Dependencies = dependencies;
				// The count starts at 1, standing for the request that creates the entry; later
				// requests for an already loaded path call AddRef themselves.
				AddRef();
			}
			public AssetBundle AssetBundle {get; private set;}
			public string[] Dependencies {get; private set;}
			private int ReferenceCount {get; set;}

			public int AddRef()
			{
				return ++ReferenceCount;
			}

			public int Release()
			{
				--ReferenceCount;

				// At zero or below the bundle is unloaded with Unload(false), so assets already
				// taken out of it stay alive; the caller removes the entry when the returned count
				// is 0 or less.
				if (ReferenceCount <= 0)
				{
					if (AssetBundle != null)
					{
						AssetBundle.Unload(false);
					}
					AssetBundle = null;
				}

				return ReferenceCount;
			}

			public void SetLoadedAssetBundle(AssetBundle assetBundle)
			{
				AssetBundle = assetBundle;
			}
		}
		#endregion

		#region AssetBundleLoadFields
		/// <summary>
		/// Pause in seconds before a load is tried again after a download timeout; only timeouts
		/// lead to a retry.
		/// </summary>
		const float AssetBunldleLoadRetryWaitTime = 0.5f;
		public const string ManifestAssetName = "AssetBundleManifest";

		/// <summary>
		/// Loaded on demand by LoadManifest and set back to null by UnloadManifest, after which the
		/// next load or download fetches it again.
		/// </summary>
		public AssetBundleManifest Manifest {get; private set;}

		// all loaded assetbundle
		Dictionary<string, LoadedAssetBundle> LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
		/// <summary>
		/// Set at the end of initialize, so later loads skip the cache size setup.
		/// </summary>
		bool m_initialized;
		/// <summary>
		/// Bundle names loaded for the player's character. Each name the diff methods add has had
		/// one LoadAssetBundle call, and each name they drop gets one UnloadAssetBundle call, so
		/// every listed name holds one reference.
		/// </summary>
		private List<String> myCharacterAssetBundles = new List<String>();

        /// <summary>
        /// Guards OpenAssetBundleError so that LateUpdate, which polls every frame, opens at most
        /// one dialog until it is closed.
        /// </summary>
        bool isDialogShowing;
        #endregion

        #region AssetBundlePlatform
        public void Start()
        {
            
        }
        #endregion

        IEnumerator initialize ()
		{
			TriLogger.Log("set Caching maximum available disk space.");
			// 500 * 1024 * 1024 = 524,288,000 bytes, that is 500 MiB of cache.
			Caching.maximumAvailableDiskSpace = 500 * 1024 * 1024;

			TriLogger.Log("wait for caching ready...");
		
            // Polls every 0.1 seconds until Unity's cache reports both ready and enabled.
            while (!Caching.ready || !Caching.enabled)
            	yield return new WaitForSeconds(0.1f);

			TriLogger.Log("caching ready ok.");

			m_initialized = true;
		}

		/// <summary>
		/// アセットバンドルをロードする。
		/// </summary>
		/// <returns></returns>
		/// <param name="bundleRelativePath">読み込むアセットバンドルの相対パス</param>
		public IEnumerator LoadAssetBundle(string bundleRelativePath)
		{
			// A new visited list per call, so separate calls each add their own references, while
			// within one call shared dependencies are followed once.
			var foundAssetBundles = new List<string>();

			yield return StartCoroutine(LoadAssetBundleInternal(bundleRelativePath, foundAssetBundles));
		}

		/// <summary>
		/// Each bundle reached adds one reference per request, so every LoadAssetBundle call needs one
		/// matching UnloadAssetBundle call.
		/// </summary>
		IEnumerator LoadAssetBundleInternal(string bundleRelativePath, List<string> foundAssetBundles)
		{
			if (!m_initialized)
				yield return StartCoroutine(initialize());

			// Checked on every call, not only the first, so no load starts while the cache is not
			// ready or is disabled.
			while (!Caching.ready || !Caching.enabled)
            	yield return new WaitForSeconds(0.1f);

			if(Manifest == null)
			{
				yield return StartCoroutine(LoadManifest());
			}

			// An existing entry means the bundle is loaded or another coroutine is downloading it,
			// so no second download is started.
			var findAssetBundle = GetAssetBundle(bundleRelativePath);
			if(findAssetBundle!=null)
			{
				// Waits a frame at a time for the other download to finish. The entry is looked up
				// again each frame because a failed download or an unload removes it, and then
				// this request ends with nothing loaded.
				while(true)
				{
					if(findAssetBundle.AssetBundle != null)
					{
                        TriLogger.Log("=============== WaitLoadAssetBundle.Done : " + bundleRelativePath);
                        
                        // The reference is added and the dependencies are followed only the first
                        // time this path is seen in the current request.
                        if(!foundAssetBundles.Exists(path => path == bundleRelativePath))
                        {
                            findAssetBundle.AddRef();
                            foundAssetBundles.Add(bundleRelativePath);

                            yield return StartCoroutine(LoadAssetBundles(findAssetBundle.Dependencies, foundAssetBundles));
                        }
                        yield break;
                    }
					else
					{
                        TriLogger.Log("=============== WaitLoadAssetBundle : " + bundleRelativePath);

                        yield return null;

						findAssetBundle = GetAssetBundle(bundleRelativePath);
						if(findAssetBundle == null)
						{
							yield break;
						}
					}
				}
			}

			var lowerBundleRelativePath = bundleRelativePath.ToLower();
			// GetAllDependencies returns every direct and indirect dependency; the manifest is
			// queried with the lower-cased path while the dictionary key keeps the caller's
			// casing.
			var dependencies = Manifest.GetAllDependencies(lowerBundleRelativePath);

            var isRetry = false;
            // LoadOrDownloadAssetBundle sets isRetry only on timeout. After 0.5 seconds the
            // download runs again with a new entry, since the timed-out one was removed. Errors
            // and empty results end the loop with no entry.
            do
			{
				isRetry = false;
				yield return StartCoroutine(LoadOrDownloadAssetBundle(bundleRelativePath, lowerBundleRelativePath, dependencies, () => isRetry = true));
                if (isRetry)
                {
                    yield return new WaitForSeconds(AssetBunldleLoadRetryWaitTime);
                }
            }
			while (isRetry);

            // The path is recorded after the loop whether or not the download succeeded, and its
            // dependencies are requested either way.
            foundAssetBundles.Add(bundleRelativePath);

            // Because the dependency list already holds indirect ones and each dependency also
            // expands its own, the shared visited list keeps a bundle reached twice in this
            // request from gaining two references.
            if (dependencies.Length > 0)
			{
				yield return StartCoroutine(LoadAssetBundles(dependencies, foundAssetBundles));
			}
		}

		IEnumerator LoadOrDownloadAssetBundle(string bundleRelativePath, string lowerBundleRelativePath, string[] dependencies, Action onRetryError)
		{
			var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);

			// The entry is registered before the download starts, so concurrent requests for the
			// same path find it and wait instead of downloading twice.
			var loadedAssetBundle = new LoadedAssetBundle(dependencies);
			LoadedAssetBundles.Add(bundleRelativePath, loadedAssetBundle);

            // The timeout is measured on the game clock: G.AssetBundleDownloadWaitTime seconds
            // from now.
            var timeoutTime = G.gameDateTime.Now.AddSeconds(G.AssetBundleDownloadWaitTime);
			var hashCode = Manifest.GetAssetBundleHash(lowerBundleRelativePath);

                TriLogger.Log("=============== LoadFromCacheOrDownload: " + bundleUri.AbsoluteUri);
                // The manifest hash is both the cache version and a query parameter, so a new hash
                // gives a new URL and a new cache entry.
                using (var www = WWW.LoadFromCacheOrDownload(bundleUri.AbsoluteUri + "?hash=" + hashCode.ToString(), hashCode))
                {
					while(!www.isDone && G.gameDateTime.Now < timeoutTime)
					{
						yield return null;
					}

                    // On timeout the entry is dropped and onRetryError tells the caller to try
                    // again.
                    if (!www.isDone)
                    {
                        LoadedAssetBundles.Remove(bundleRelativePath);
                        TriLogger.LogError("==== LoadFromCacheOrDownload.Timeout " + bundleUri.AbsoluteUri);
                        onRetryError();
                        yield break;
                    }

                    // Download errors and empty results drop the entry but do not signal a retry,
                    // so the caller's loop stops.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        LoadedAssetBundles.Remove(bundleRelativePath);
                        TriLogger.LogError("==== LoadFromCacheOrDownload.Error " + bundleUri.AbsoluteUri + "\nerror:" + www.error);
                        yield break;
                    }

                    if (www.assetBundle == null)
                    {
                        LoadedAssetBundles.Remove(bundleRelativePath);
                        TriLogger.LogError("==== LoadFromCacheOrDownload.Null : " + bundleUri.AbsoluteUri);
                        yield break;
                    }

                    LoadedAssetBundle loadedData;
                    // The entry can be gone by now if UnloadAssetBundle or
                    // ForceUnloadAllAssetBundle ran during the download; then the new bundle is
                    // unloaded at once instead of being stored with no entry.
                    if (LoadedAssetBundles.TryGetValue(bundleRelativePath, out loadedData))
                    {
                        loadedData.SetLoadedAssetBundle(www.assetBundle);
                    }
                    else
                    {
                        www.assetBundle.Unload(false);
                        //NOTE 問題がないかとりあえずログに残す
                        TriLogger.LogWarning("=============== LoadFromCacheOrDownload : Deleted in Loading : " + bundleRelativePath);
                        yield break;
                    }
                }
                TriLogger.Log("=============== LoadFromCacheOrDownload.Done: " + bundleUri.AbsoluteUri);
        }

		public IEnumerator LoadAssetBundles(string[] bundlePaths, List<string> foundAssetBundles)
		{
			foreach(var bundlePath in bundlePaths)
			{
				yield return StartCoroutine(LoadAssetBundleInternal(bundlePath, foundAssetBundles));
			}
		}
		
		public void UnloadAssetBundle(string bundleRelativePath)
		{
			// A new visited list, so a bundle reached through several dependency paths is released
			// only once per call.
			var unloadedAssetBundles = new List<string>();

			UnloadAssetBundleInternal(bundleRelativePath, unloadedAssetBundles);
		}

		void UnloadAssetBundleInternal(string bundleRelativePath, List<string> unloadedAssetBundles)
		{
			LoadedAssetBundle findAssetBundle;
			// Unknown paths, including ones whose load failed, are ignored.
			if (LoadedAssetBundles.TryGetValue(bundleRelativePath, out findAssetBundle))
			{
				if(!unloadedAssetBundles.Exists(path => path == bundleRelativePath))
				{
					unloadedAssetBundles.Add(bundleRelativePath);

					// Dependencies are released before this bundle. Each gets one Release for this
					// call, matching the one reference a load request gives it.
					foreach(var dependenceBundle in findAssetBundle.Dependencies)
					{
						UnloadAssetBundleInternal(dependenceBundle, unloadedAssetBundles);
					}

					// Release returns the new count; at 0 or less the bundle was unloaded and the
					// entry is removed, so a later load starts a new download.
					if( 0 >= findAssetBundle.Release() ){
						LoadedAssetBundles.Remove(bundleRelativePath);
					}
				}
			}
		}

		public void UnloadAllAssetBundle()
		{
			// Iterates over a copy of the keys because UnloadAssetBundle removes entries. Each key
			// gets one release, plus any releases that reach it as another key's dependency.
			// Entries still above zero stay loaded, and keys removed earlier in the loop are
			// skipped by TryGetValue.
			foreach(var key in new List<string>(LoadedAssetBundles.Keys))
			{
				UnloadAssetBundle(key);
			}
		}

		public void ForceUnloadAllAssetBundle()
		{
			// Reference counts are ignored here. Unload(true) also destroys assets already taken
			// from the bundles. Entries still downloading have no bundle and are skipped; their
			// download later finds the entry gone and unloads its result.
			foreach(var v in LoadedAssetBundles)
			{
				if(v.Value.AssetBundle == null)
					continue;

				v.Value.AssetBundle.Unload(true);
				TriLogger.LogWarning("force unload :" + v.Key);
			}
			LoadedAssetBundles.Clear();

			// The manifest is dropped as well, so the next load fetches it again.
			UnloadManifest();
		}

		public void UnloadManifest()
		{
			// The second argument allows destroying an asset object, which the manifest loaded
			// from a bundle is.
			DestroyImmediate(Manifest, true);
			Manifest = null;
		}

		LoadedAssetBundle GetAssetBundle(string bundleRelativePath)
		{
			LoadedAssetBundle result;
			if(!LoadedAssetBundles.TryGetValue(bundleRelativePath, out result))
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// Also true while the bundle is still downloading, since the entry exists from the start
		/// of the download.
		/// </summary>
		public bool ExistAssetBundle(string bundleRelativePath)
		{
			return LoadedAssetBundles.ContainsKey(bundleRelativePath);
		}

		/// <summary>
		/// Set when GetAssetAsync finds no entry after loading; LateUpdate then shows the error
		/// dialog, and only the dialog's callback clears it.
		/// </summary>
		bool IsEmergentAssetBundleNullError { get; set; }

		/// <summary>
		/// Loads the bundle, taking a reference, then loads the asset asynchronously, passes it to
		/// onComplete and releases the reference, so the bundle stays loaded only if other requests
		/// still hold it. onComplete receives null on failure and when the asset is missing or not
		/// of type T.
		/// </summary>
		public IEnumerator GetAssetAsync<T>(string bundleRelativePath, string assetName, Action<T> onComplete) where T : UnityEngine.Object
		{
			//まずはバンドルファイルをロード.
            yield return StartCoroutine(LoadAssetBundle(bundleRelativePath));

            var bundle = GetAssetBundle(bundleRelativePath);

            // No entry means the load failed; the flag leads to the dialog that returns to the
            // title screen. No release follows because there is no entry to release.
            if (bundle == null)
            {
                ShowErrorLog(bundleRelativePath, assetName);

                onComplete(null);
                IsEmergentAssetBundleNullError = true;
                yield break;
            }

            // An entry without a bundle ends here without the UnloadAssetBundle call at the end.
            if (bundle.AssetBundle == null)
            {
                TriLogger.LogError("AssetBundle is null : " + bundleRelativePath + " : " + assetName);

                onComplete(null);
                yield break;
            }

            //アセットのロードは非同期で.
            var request = bundle.AssetBundle.LoadAssetAsync<T>(assetName.ToLower());
			while(!request.isDone){
				yield return null;
			}
			onComplete(request.asset as T);

			// onComplete runs before the release, so the asset is handed over while the bundle is
			// still held.
			UnloadAssetBundle(bundleRelativePath);
		}

        /// <summary>
        /// Missing .anim assets are not logged at all. Text assets under a /Motions/ folder or a
        /// PlayerMotions/ folder get a plain log instead of an error. Both checks are needed
        /// because, for example, chara/PlayerMotions/run.txt contains PlayerMotions/ but not
        /// /Motions/.
        /// </summary>
        private void ShowErrorLog(string bundleRelativePath, string assetName)
        {
            //NOTE ゲームオーバーデータの参照のために、アニメーションの警告を切る
            if (assetName.EndsWith(".anim")) return;

            if (assetName.EndsWith(".txt") && assetName.Contains("/Motions/"))
            {
                //NOTE なぜか失敗する物については、エラー箇所限定で表示に変更
                TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                return;
            }

            if (assetName.EndsWith(".txt") && assetName.Contains("PlayerMotions/"))
            {
                //NOTE なぜか失敗する物については、エラー箇所限定で表示に変更
                TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                return;
            }
            TriLogger.LogError("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
        }

		/// <summary>
		/// Synchronous lookup in a bundle that must already be loaded; it neither loads the bundle
		/// nor changes its reference count. A missing bundle follows the same logging rules as
		/// ShowErrorLog and returns null.
		/// </summary>
		public T GetAsset<T>(string bundleRelativePath, string assetName) where T : UnityEngine.Object
		{
            var bundle = GetAssetBundle(bundleRelativePath);
            if (bundle == null)
            {
                //NOTE 先ほどと同じく、アニメーションのエラーログが溜まるので、回避
                if (assetName.EndsWith(".anim")) return null;

                if (assetName.EndsWith(".txt") && assetName.Contains("/Motions/"))
                {
                    //NOTE なぜか失敗する物については、エラー箇所限定で表示に変更
                    TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                    return null;
                }

                if (assetName.EndsWith(".txt") && assetName.Contains("PlayerMotions/"))
                {
                    //NOTE なぜか失敗する物については、エラー箇所限定で表示に変更
                    TriLogger.Log("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                    return null;
                }
                TriLogger.LogError("Bundle not yet loaded: " + bundleRelativePath + " (assetName = " + assetName + ")");
                return null;
            }
            // Requires the download to have finished, since during a download the entry exists
            // with a null AssetBundle.
            return bundle.AssetBundle.LoadAsset<T>(assetName.ToLower());
		}

        /// <summary>
        /// Returns each sprite in the loaded bundle whose texture name occurs anywhere in
        /// assetName: with assetName ui/icon_sword, sprites of the textures icon_sword and icon
        /// both match. Throws if the bundle has no entry.
        /// </summary>
        public Sprite[] GetAllSprites(string bundleRelativePath, string assetName)
        {
            var bundle = GetAssetBundle(bundleRelativePath);
            if (bundle == null)
                throw new Exception(bundleRelativePath + " はまだ読み込まれていません (assetName = " + assetName + ")");

            var sprites = bundle.AssetBundle.LoadAllAssets<Sprite>();

            var result = new List<Sprite>();

            foreach (var sprite in sprites)
            {
                if (assetName.Contains(sprite.texture.name))
                {
                    result.Add(sprite);
                }
            }
            return result.ToArray();
        }

		/// <summary>
		/// Keeps trying until the manifest loads, showing the reconnect dialog after each failure.
		/// </summary>
		public IEnumerator LoadManifest()
		{
            var isError = false;
            IEnumerator waitLoading = null;
            do
            {
                isError = false;

                // The inner coroutine is stepped by hand and each yielded value is passed on, so
                // it runs inside this coroutine and isError is known when it ends.
                waitLoading = LoadManifest(AssetBundlePathManager.GetAssetBundleManifestAbsolutePath(), () => isError = true);
                while (waitLoading.MoveNext()) yield return waitLoading.Current;

                if (isError)
                {
                    yield return StartCoroutine(CommonUITask.ShowReconnectWaitDialog());
                }
            }
            while (isError);
		}

        /// <summary>
        /// マニュフェスト情報をロードする
        /// </summary>
        /// <param name="manifestAbsolutePath"></param>
        /// <param name="onError">エラーが出たら</param>
        /// <returns></returns>
        IEnumerator LoadManifest(string manifestAbsolutePath, Action onError)
        {
            var currentTime = G.gameDateTime.Now;
            var timeoutTime = currentTime.AddSeconds(G.AssetBundleDownloadWaitTime);

            // The query holds the local time to the minute, so requests in different minutes use
            // different URLs; the timeout uses the game clock instead.
            using (var www = new WWW(manifestAbsolutePath + "?time=" + DateTime.Now.ToString("yyyyMMddHHmm")))
            {
                while(!www.isDone && G.gameDateTime.Now < timeoutTime)
                {
                    yield return null;
                }

                if(!www.isDone)
                {
                    TriLogger.LogError("Manifest Timeout : " + manifestAbsolutePath);
                    onError();
                    yield break;
                }

				if (!string.IsNullOrEmpty(www.error))
				{
					TriLogger.LogError(www.error);
                    onError();
                    yield break;
                }

                if(www.assetBundle == null)
                {
                    TriLogger.LogError("Manifest not found : " + manifestAbsolutePath);
                    onError();
                    yield break;
                }

                TriLogger.Log("manifest ok. path = " + manifestAbsolutePath);
                // The manifest object is taken out and the bundle is unloaded with Unload(false),
                // which keeps that object alive while freeing the bundle.
                Manifest = www.assetBundle.LoadAsset<AssetBundleManifest>(ManifestAssetName);
                www.assetBundle.Unload(false);

				TriLogger.Log("ManifestAssetName = AssetBundleManifest");
			}
            yield return null;
		}

        /// <summary>
        /// AssetBundleをキャッシュにDLする
        /// </summary>
        /// <param name="bundleRelativePath"></param>
        /// <returns></returns>
        public IEnumerator DownloadAssetBundle(string bundleRelativePath, Action onError)
        {
            // Waits a single frame, not until the cache is ready.
            if (!Caching.ready) yield return null;

            if (Manifest == null)
            {
                yield return StartCoroutine(LoadManifest());
            }

            var lowerBundleRelativePath = bundleRelativePath.ToLower();
            var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);

            var hash = Manifest.GetAssetBundleHash(lowerBundleRelativePath);
            var timeoutTime = G.gameDateTime.Now.AddSeconds(G.AssetBundleDownloadWaitTime);

            // Versions already cached are skipped. Otherwise the bundle is downloaded into the
            // cache and unloaded at once with Unload(true); no entry is registered, so this only
            // fills the cache. Unlike LoadOrDownloadAssetBundle, every failure here calls onError.
            if (!Caching.IsVersionCached(bundleUri.AbsoluteUri, hash))
            {
                TriLogger.Log("=============== LoadFromCacheOrDownload Start : " + bundleUri.AbsoluteUri);
                using (var www = WWW.LoadFromCacheOrDownload(bundleUri.AbsoluteUri + "?hash=" + hash.ToString(), hash))
                {
                    while (!www.isDone && G.gameDateTime.Now < timeoutTime)
                    {
                        yield return null;
                    }

                    if(!www.isDone)
                    {
                        TriLogger.LogError("AssetBundleDownload Timeout : " + bundleUri.AbsoluteUri);
                        onError();
                        yield break;
                    }

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        TriLogger.LogError(www.error + " : " + bundleUri.AbsoluteUri);
                        onError();
                        yield break;
                    }

                    if (www.assetBundle == null)
                    {
                        TriLogger.LogError("AssetBundle not found : " + bundleUri.AbsoluteUri);
                        onError();
                        yield break;
                    }
                    www.assetBundle.Unload(true);
                }
                TriLogger.Log("=============== LoadFromCacheOrDownload End ");
            }
            yield return null;
        }

        /// <summary>
        /// Sorts the path into necessaryAssetBundles if its current hash is not cached and into
        /// cachedAssetBundles otherwise, then does the same for its dependencies. A path already in
        /// either list returns at once, so each path is checked once even across calls that reuse
        /// the lists.
        /// </summary>
        private IEnumerator ListupDownloadNecessaryAssetBundle(string bundleRelativePath, List<string> necessaryAssetBundles, List<string> cachedAssetBundles)
        {
            //一度調べているなら終了
            if (necessaryAssetBundles.Exists(uri => uri.CompareTo(bundleRelativePath) == 0) || cachedAssetBundles.Exists(uri => uri.CompareTo(bundleRelativePath) == 0)) yield break;
                        
            //キャッシュ系の初期化が出来るのを待つ
            if (!Caching.ready) yield return null;

            //マニュフェストの初期化を行う
            if (Manifest == null) yield return StartCoroutine(LoadManifest());
            
            //アセットバンドルの場所とバージョンを取得
            var lowerBundleRelativePath = bundleRelativePath.ToLower();
            var dependencies = Manifest.GetAllDependencies(lowerBundleRelativePath);

            var bundleUri = AssetBundlePathManager.GetBundleUri(lowerBundleRelativePath);
            var hash = Manifest.GetAssetBundleHash(lowerBundleRelativePath);
            if (!Caching.IsVersionCached(bundleUri.AbsoluteUri, hash))
            {
                //キャッシュしていなければ取得リストに入れる
                necessaryAssetBundles.Add(bundleRelativePath);
            }
            else
            {
                //キャッシュ済みのリストに入れる
                cachedAssetBundles.Add(bundleRelativePath);
            }

            if (dependencies.Length <= 0) yield break;

            //中部のアセットバンドルをチェック
            yield return StartCoroutine(ListupDownloadNecessaryAssetBundles(dependencies, necessaryAssetBundles, cachedAssetBundles));
        }

        /// <summary>
        /// Both lists are filled in place; nothing is downloaded here.
        /// </summary>
        public IEnumerator ListupDownloadNecessaryAssetBundles(string[] bundlePaths, List<string> necessaryAssetBundles, List<string> cachedAssetBundles)
        {
            foreach (var bundlePath in bundlePaths)
            {
                yield return StartCoroutine(ListupDownloadNecessaryAssetBundle(bundlePath, necessaryAssetBundles, cachedAssetBundles));
            }
        }

		/// <summary>
		/// Lateupdate
		/// </summary>
        void LateUpdate()
        {
			// Polled every frame; OpenAssetBundleError itself ensures only one dialog is open.
			if(IsEmergentAssetBundleNullError) 
			{
				OpenAssetBundleError();
			}
        }
		void OpenAssetBundleError ()
		{
            if (!isDialogShowing)
            {
                isDialogShowing = true;
                // The message comes from the string table by its id. Closing the dialog clears
                // both flags and returns to the title screen, so the error can be raised again
                // later.
                G.ShowSystemMessage(LANRIVEX.Tables.String.ConvertString(16), () =>
                    {
                        IsEmergentAssetBundleNullError = false;
                        isDialogShowing = false;
                        LoadTaskManager.GotoTitle();
                    });
            }
		}

		/// <summary>
		/// Returns a copy of befores with one occurrence of each after removed: befores [a, b, c]
		/// and afters [b, d] give [a, c], the bundles to unload.
		/// </summary>
		private List<String> RemoveStrings(List<String> befores, List<String> afters)
		{
			List<String> rets = new List<String>(befores);

			foreach(String after in afters)
			{
				rets.Remove(after);
			}

			return rets;
		}

		/// <summary>
		/// Returns a copy of afters with each before removed once: with the same lists, [b, d]
		/// minus [a, b, c] gives [d], the bundles to load. Bundles in both lists keep their
		/// existing reference.
		/// </summary>
		private List<String> AddStrings(List<String> befores, List<String> afters)
		{
			List<String> rets = new List<String>(afters);

			foreach(String before in befores)
			{
				rets.Remove(before);
			}

			return rets;
		}

		//マイキャラクターを着替えた時に呼び出す.
		public IEnumerator RequestMyCharacterAssetBundles ()
		{
			//キャラクターの着替えが終わっていたらアセットバンドル名を一新して返却する.
			yield return StartCoroutine(RequestMyCharacterAssetBundlesInternal());
		}

		/// <summary>
		/// Refreshes the inventory, then requests character equipment info and builds the new
		/// bundle list from both. It repeats until a list arrives and shows the reconnect dialog
		/// between tries, except when a fatal API error is flagged; then it tries again without the
		/// dialog.
		/// </summary>
		IEnumerator RequestMyCharacterAssetBundlesInternal()
		{
			var apiGetCharacterInfo = new ApiGetCharacterInfoForEquipmentList();
			List<string> newLineupAssetBundles = null;

			do
			{
				// Declared inside the loop, so each try's callbacks set their own flag.
				var isWaitUpdate = true;

				G.ItemInventory.UpdateInventory((items, res) =>
				{
					if (res == InventoryBase<ItemInfo>.eResponseType.Error)
					{
						isWaitUpdate = false;
						newLineupAssetBundles = null;
					}
					else
					{
						// Passed as the request's second callback: it only ends the wait, so the
						// list stays null and the loop tries again.
						void UpdateApiGetCharacterInfoDone() => isWaitUpdate = false;

						apiGetCharacterInfo.Request((infos) =>
						{
							isWaitUpdate = false;
							newLineupAssetBundles = AssetBundlePathManager.GetMyCharacterAssetBundleNames(items, infos);
						}, UpdateApiGetCharacterInfoDone);
					}
				});

				while (isWaitUpdate) yield return null;

				// Api リクエストでタイムアウトした場合、エラー表示を行い再接続を行う
				if (newLineupAssetBundles == null && !WebRequestManager.IsEmergenceFatalApiError)
				{
					yield return StartCoroutine(CommonUITask.ShowReconnectWaitDialog());
				}
			}
			while (newLineupAssetBundles == null);

			// Removed names are released before new ones load; then the list is replaced and the
			// cached character models are rebuilt.
			var unloadBundles = RemoveStrings(myCharacterAssetBundles, newLineupAssetBundles);
			foreach(var unloadBundle in unloadBundles)
			{
				UnloadAssetBundle(unloadBundle);
			}

			var loadBundles = AddStrings(myCharacterAssetBundles, newLineupAssetBundles);
			foreach(var loadBundle in loadBundles)
			{
				yield return StartCoroutine(LoadAssetBundle(loadBundle));
			}

			myCharacterAssetBundles = newLineupAssetBundles;

            G.cachedObjectManager.RefreshMyCharacterModels();
		}
		
		public IEnumerator UpdateMyCharacterAssetBundlesForNowItemList()
		{
			yield return StartCoroutine(UpdateMyCharacterAssetBundlesForNowItemListInternal());
		}

		IEnumerator UpdateMyCharacterAssetBundlesForNowItemListInternal()
		{
			// Same diff as above, but built from inventory and equipment data already held, with
			// no network request and no model refresh.
			var newLineupAssetBundles = AssetBundlePathManager.GetMyCharacterAssetBundleNames(G.ItemInventory.Inventory, G.charactersEquipmentInfo);
			
			var unloadBundles = RemoveStrings(myCharacterAssetBundles, newLineupAssetBundles);
			foreach(var unloadBundle in unloadBundles)
			{
				UnloadAssetBundle(unloadBundle);
			}
			
			var loadBundles = AddStrings(myCharacterAssetBundles, newLineupAssetBundles);
			foreach(var loadBundle in loadBundles)
			{
				yield return StartCoroutine(LoadAssetBundle(loadBundle));
			}

			myCharacterAssetBundles = newLineupAssetBundles;
		}
		
		public void UnloadMyCharacterAllAssetBundle()
		{
			// One release per listed name, matching the single reference each holds; the list is
			// then emptied so the next diff starts from nothing.
			foreach(String myCharacterAssetBundle in myCharacterAssetBundles)
			{
				UnloadAssetBundle(myCharacterAssetBundle);
			}
			
			myCharacterAssetBundles.Clear();
		}
	}
}
