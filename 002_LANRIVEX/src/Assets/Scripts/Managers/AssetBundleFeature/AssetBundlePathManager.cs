/*
 * Maps asset data paths to bundle file names, and builds the locations of bundles and the bundle
 * manifest. The static flags IsTitle and IsTutorial steer these choices: GetFirstPath picks a
 * folder prefix from them, and every All resolver except EffectType's returns the tutorial bundle
 * while IsTutorial is set. The URI and manifest getters call initOnce first, which rebuilds the
 * cached paths only when they are empty or when the local/remote mode or G.frontWebRoot has
 * changed since the last build. The character helpers turn hair, face and equipped items into
 * model bundle names through GameObjectType.PlayerModel. The GetBundleName resolvers try ordered
 * regex matchers, and the first non-empty name wins.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Managers.AssetBundleFeature
{
	/// <summary>
	/// All state is static and shared by every caller, so a flag set by one part of the program
	/// changes the results for all the others.
	/// </summary>
	public class AssetBundlePathManager
	{
		private const string TUTORIAL_PATH = "Tutorial/";
		private const string TITLE_PATH = "Title/";
		/// <summary>
		/// These hold the values in force at the last rebuild; initOnce compares them with the
		/// current ones to decide whether the cached paths are stale.
		/// </summary>
		static bool m_lastLocal;
		static bool m_local;
		/// <summary>
		/// An empty string means the paths have not been built yet, and initOnce treats a length of
		/// zero as a reason to rebuild.
		/// </summary>
		static string m_AssetBundlePath = string.Empty;
		static string m_AssetBundleManifestPath = string.Empty;
		static string m_lastFrontWebRoot = string.Empty;
		/// <summary>
		/// Read by GetFirstPath and the All resolvers on each call. initOnce does not compare these
		/// flags, so changing them never forces a path rebuild.
		/// </summary>
		public static bool IsTutorial;
		public static bool IsTitle;

		public static void SwitchRemoteOrLocal()
		{
			// This only flips the flag. The cached paths are rebuilt on the next GetBundleUri or
			// manifest call, because m_local then differs from m_lastLocal.
			m_local = !m_local;
		}

		public static string GetTutorialPath()
		{
			return TUTORIAL_PATH;
		}

		public static string GetFirstPath()
		{
			// IsTitle is checked first, so "Title/" wins when both flags are set. With neither
			// flag set, the result is an empty prefix.
			if (IsTitle)
			{
				return TITLE_PATH;
			}
			if (IsTutorial)
			{
				return TUTORIAL_PATH;
			}
			return string.Empty;
		}

		private static string getAssetBundlePath()
		{
			string bundlePath;
			if (m_local)
			{
				// The local path already names the Android folder and has no {platform}
				// placeholder, so in this mode the later Replace calls change only the manifest
				// path.
				bundlePath = "file://" + G.GetOshogatsuDirectory() + "/asset_bundles/output/AssetBundle-Android/";
			}
			else
			{
				// The {platform} placeholder is kept here and filled in by initOnce.
				bundlePath = G.assetBundleRoot + "/{platform}/";
			}

			return bundlePath;
		}

		private static void initOnce()
		{
			var needReset = false;
			if (0 == m_AssetBundlePath.Length) needReset = true;
			// The check is against the snapshot saved at the end of the previous rebuild.
			if (G.frontWebRoot != m_lastFrontWebRoot) needReset = true;
			if (m_local != m_lastLocal) needReset = true;

			if (!needReset) return;
			var platformName = "Android";

			// Worked example for remote mode with root R: the path becomes "R/{platform}/" and
			// then "R/Android/", and the manifest becomes "R/Android/AssetBundle-Android".
			// {version} is replaced by VersionLabel.version only where it appears in R.
			m_AssetBundlePath = getAssetBundlePath();
			m_AssetBundleManifestPath = m_AssetBundlePath + "AssetBundle-{platform}";    // platform固定

			m_AssetBundlePath = m_AssetBundlePath.Replace("{platform}", platformName);
			m_AssetBundleManifestPath = m_AssetBundleManifestPath.Replace("{platform}", platformName);
			m_AssetBundlePath = m_AssetBundlePath.Replace("{version}", VersionLabel.version);
			m_AssetBundleManifestPath = m_AssetBundleManifestPath.Replace("{version}", VersionLabel.version);

			TriLogger.Log(@"===============================================================");
			TriLogger.Log(@"  Bundle information  ");
			TriLogger.Log(@"===============================================================");
			TriLogger.Log("AssetBundlePath = " + m_AssetBundlePath);
			TriLogger.Log("AssetBundleManifestPath = " + m_AssetBundleManifestPath);
			TriLogger.Log(string.Empty);
			TriLogger.Log(string.Empty);

			// The snapshots are saved only after the paths are built, so the next call finds
			// nothing changed and returns early.
			m_lastFrontWebRoot = G.frontWebRoot;
			m_lastLocal = m_local;
		}

		public static System.Uri GetBundleUri(string bundleRelativePath)
		{
			initOnce();
			// The base path ends with "/", so System.Uri appends the relative path instead of
			// replacing the last segment. For example, "R/Android/" combined with "pc_1.unity3d"
			// gives "R/Android/pc_1.unity3d". A relative path that starts with "/" would replace
			// the whole path part.
			var baseUri = new System.Uri(m_AssetBundlePath);
			return new System.Uri(baseUri, bundleRelativePath);
		}

		public static string GetAssetBundleManifestAbsolutePath()
		{
			initOnce();
			return m_AssetBundleManifestPath;
		}

		private static void AddAssetBundleName(ref List<string> assetBundleNames, string assetBundleName)
		{
			// The resolvers return an empty string when nothing matches, and such names are
			// dropped here, so the list holds only names that resolved.
			if (string.IsNullOrEmpty(assetBundleName))
				return;

			assetBundleNames.Add(assetBundleName);
		}

		private static uint GetItemMasterId(List<ItemInfo> inventory, ulong uniqueId)
		{
			// A unique id of zero stands for an empty equipment slot. An id missing from the
			// inventory also yields 0, and the caller skips both cases.
			if (uniqueId == 0)
				return 0;

			var item = inventory.Find(tmp => tmp.Id == uniqueId);
			if (item == null)
				return 0;

			return item.MasterItemId;
		}

		public static void GetPlayerAssetBundleNames(List<ItemInfo> inventory, ref List<string> assetBundleNames, CharacterInfoForEquipment info)
		{
			// Hair and face codes pass through the same PlayerModel resolver, so they add a name
			// only if the asset name contains "/pc_" followed by digits.
			AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(info.HairCode)));
			AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(info.FaceCode)));

			// Only these five slots are turned into bundle names; any other slot is ignored.
			var types = new[] { 
				CharacterInfoForEquipment.eEQUIPMENT.BODY, 
				CharacterInfoForEquipment.eEQUIPMENT.HEAD,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON1,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON2,
				CharacterInfoForEquipment.eEQUIPMENT.WEAPON3,
			};
			foreach (var type in types)
			{
				var equipmentItemUniqueId = info.Equipment.Get(type);
				var itemMasterId = GetItemMasterId(inventory, equipmentItemUniqueId);
				if (itemMasterId == 0)
					continue;

				// Each equipped item contributes its model bundle and its default-colour model
				// bundle. Names are appended without a duplicate check.
				AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.PlayerModelAssetName(itemMasterId)));
				AddAssetBundleName(ref assetBundleNames, AssetBundlePathManager.GetBundleName.GameObjectType.PlayerModel(DataPathManager.DefaultColorPlayerModelAssetName(itemMasterId)));
			}
		}

		public static List<string> GetMyCharacterAssetBundleNames(List<ItemInfo> inventory, List<CharacterInfoForEquipment> characterInfos)
		{
			// One list is filled across all characters, so items shared between characters appear
			// more than once. An empty characterInfos returns an empty list.
			var assetBundleNames = new List<string>();

			foreach (var info in characterInfos)
			{
				GetPlayerAssetBundleNames(inventory, ref assetBundleNames, info);
			}

			return assetBundleNames;
		}

		// どのアセットバンドル名になるか

		public static class GetBundleName
		{
			private static string GetFunctionListFromBundleName(System.Func<string, string>[] funcs, string dataPathName)
			{
				// The array order is the priority order: the first function that returns a
				// non-empty name decides. If no function matches, the result is an empty string.
				foreach (var func in funcs)
				{
					var name = func(dataPathName);
					if (!string.IsNullOrEmpty(name))
						return name;
				}

				return string.Empty;
			}

			public static class GameObjectType
			{
				/// <summary>
				/// The order matters. For "Players/Base/pc_01", PlayerModel matches before
				/// PlayerJobModel and gives "pc_01.unity3d" rather than "pc_base.unity3d".
				/// </summary>
				static System.Func<string, string>[] gameObjectBundleFuncs = new System.Func<string, string>[]
				{
					Town,
					NPC,
					PlayerModel,
					Levels,
					PlayerJobModel,
					UiMovie,
					Cameras,
				};

				public static string NPC(string dataPathName)
				{
					// For example, ".../np_12_345" gives "np_12_345.unity3d". The pattern needs
					// exactly two digits and then three digits.
					var m = Regex.Match(dataPathName, @"\/(np_([0-9][0-9])_([0-9][0-9][0-9]))");
					if (m.Success)
						return m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string PlayerModel(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"\/(pc_[0-9]+)");
					if (m.Success)
						return m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string PlayerJobModel(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"Players\/Base\/.+");
					if (m.Success)
						return "pc_base.unity3d";

					return string.Empty;
				}

				public static string Town(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"Towns\/.+");
					if (m.Success)
						return "towns.unity3d";

					return string.Empty;
				}

				public static string Levels(string dataPathName)
				{
					// For example, "Levels/3/map" gives "level_3.unity3d". A level folder without
					// digits does not match.
					var m = Regex.Match(dataPathName, @"Levels\/([0-9]+)\/.+");
					if (m.Success)
						return "level_" + m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string UiMovie(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"UiMovie\/.+");
					if (m.Success)
						return "uimovie.unity3d";

					return string.Empty;
				}

				public static string Cameras(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"Cameras\/.+");
					if (m.Success)
						return "cameras.unity3d";

					return string.Empty;
				}

				public static string All(string dataPathName)
				{
					// While IsTutorial is set, every game object resolves to the single tutorial
					// bundle and the matchers are not consulted.
					if (AssetBundlePathManager.IsTutorial)
					{
						return "tutorial.unity3d";
					}

					return GetFunctionListFromBundleName(gameObjectBundleFuncs, dataPathName);
				}
			}

			public static class EffectType
			{
				/// <summary>
				/// The path and IsTutorial are both ignored, so every effect, even in the tutorial,
				/// maps to one bundle.
				/// </summary>
				public static string All(string dataPathName)
				{
					// とりあえず、エフェクトは全部一つにまとめてしまう
					return "effects.unity3d";
				}
			}

			public static class TextureType
			{
				/// <summary>
				/// ItemIcons and ItemIconNone both resolve to "item_icons.unity3d". Folder-based
				/// matchers are tried before them.
				/// </summary>
				static System.Func<string, string>[] textureBundleFuncs = new System.Func<string, string>[]
				{
					BossIcons,
					GachaIcons,
					TipsIcons,
					LevelIcons,
					GuideImages,
					ItemIcons,
					ItemIconNone,
					HomeIcons,
					QuestIcons,
				};

				public static string BossIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"BossIcons\/.+");
					if (m.Success)
						return "boss_icons.unity3d";

					return string.Empty;
				}

				public static string GachaIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"GachaIcons\/.+");
					if (m.Success)
						return "gacha_icons.unity3d";

					return string.Empty;
				}

				public static string TipsIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"TipsIcons\/.+");
					if (m.Success)
						return "tips_icons.unity3d";

					return string.Empty;
				}

				public static string LevelIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"LevelIcons\/.+");
					if (m.Success)
						return "level_icons.unity3d";

					return string.Empty;
				}

				public static string GuideImages(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"GuideImages\/.+");
					if (m.Success)
						return "guide_images.unity3d";

					return string.Empty;
				}

				public static string ItemIcons(string dataPathName)
				{
					// For example, ".../ic_3_12" matches. A name such as "/ic_none" has no digits
					// and is left to ItemIconNone.
					var m = Regex.Match(dataPathName, @"\/(ic_[0-9]+_[0-9]+)");
					if (m.Success)
						return "item_icons.unity3d";

					return string.Empty;
				}

				public static string ItemIconNone(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"\/ic_none");
					if (m.Success)
						return "item_icons.unity3d";

					return string.Empty;
				}

				public static string HomeIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"HomeIcons\/.+");
					if (m.Success)
						return "home_icons.unity3d";

					return string.Empty;
				}

				public static string QuestIcons(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"QuestIcons\/.+");
					if (m.Success)
						return "quest_icons.unity3d";

					return string.Empty;
				}

				public static string All(string dataPathName)
				{
					if (AssetBundlePathManager.IsTutorial)
					{
						return "tutorial.unity3d";
					}

					return GetFunctionListFromBundleName(textureBundleFuncs, dataPathName);
				}
			}

			public static class TextType
			{
				static System.Func<string, string>[] textBundleFuncs = new System.Func<string, string>[]
				{
					Stage,
					PlayerMotionToFace,
					Arena,
				};

				public static string Stage(string dataPathName)
				{
					// For example, "Data/Stages/1_2/enemy" gives "stage_1_2.unity3d". Only the
					// folder part chooses the bundle.
					var m = Regex.Match(dataPathName, @"Data\/Stages\/([0-9_]+)\/([A-Za-z0-9_]+)");
					if (m.Success)
						return "stage_" + m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string Arena(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"Data\/Arena\/([0-9_]+)\/([A-Za-z0-9_]+)");
					if (m.Success)
						return "arena_" + m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string PlayerMotionToFace(string dataPathName)
				{
					// This matches "motion_to_face" anywhere in the path, with no folder required.
					var m = Regex.Match(dataPathName, @"motion_to_face");
					if (m.Success)
						return "motion_to_face.unity3d";

					return string.Empty;
				}

				public static string Tables(string dataPathName)
				{
					// その他のものはすべて tables.unity3d つまり基本
					return "tables.unity3d";
				}

				public static string All(string dataPathName)
				{
					if (AssetBundlePathManager.IsTutorial)
					{
						return "tutorial.unity3d";
					}

					var tmp = GetFunctionListFromBundleName(textBundleFuncs, dataPathName);
					if (!string.IsNullOrEmpty(tmp))
						return tmp;

					// Anything unmatched falls back to the tables bundle, so this All, unlike the
					// others, never returns an empty string.
					return Tables(dataPathName);
				}
			}

			public static class ObjectType
			{
				static System.Func<string, string>[] talkSceneBundleFuncs = new System.Func<string, string>[]
				{
					Bg,
					Character,
					Efx,
					Voice,
				};
				/// <summary>
				/// TalkScene is tried first and itself runs the Bg, Character, Efx and Voice
				/// matchers in that order.
				/// </summary>
				static System.Func<string, string>[] objectBundleFuncs = new System.Func<string, string>[]
				{
					TalkScene,
					Tutorial,
				};

				public static string Bg(string dataPathName)
				{
					// Each background gets its own bundle. For example, "TalkScene/Bg/tb_2_7"
					// gives "tb_2_7.unity3d".
					var m = Regex.Match(dataPathName, @"TalkScene\/Bg\/(tb_[0-9]+_[0-9]+)");
					if (m.Success)
						return m.Groups[1].Value + ".unity3d";

					return string.Empty;
				}

				public static string Character(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"TalkScene\/Character\/.+");
					if (m.Success)
						return "ts_character.unity3d";

					return string.Empty;
				}

				public static string Efx(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"TalkScene\/Efx\/.+");
					if (m.Success)
						return "ts_efx.unity3d";

					return string.Empty;
				}

				public static string Voice(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"TalkScene\/ScenarioVoice\/.+");
					if (m.Success)
						return "ts_voice.unity3d";

					return string.Empty;
				}

				public static string TalkScene(string dataPathName)
				{
					var tmp = GetFunctionListFromBundleName(talkSceneBundleFuncs, dataPathName);
					if (!string.IsNullOrEmpty(tmp))
						return tmp;

					return string.Empty;
				}

				public static string Tutorial(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"Tutorial\/.+");
					// The parameterless overload gives the bundle name on its own, so callers can
					// get it without a matching path.
					if (m.Success)
						return Tutorial();

					return string.Empty;
				}

				public static string Tutorial()
				{
					return "tutorial.unity3d";
				}

				public static string All(string dataPathName)
				{
					if (AssetBundlePathManager.IsTutorial)
					{
						return "tutorial.unity3d";
					}

					return GetFunctionListFromBundleName(objectBundleFuncs, dataPathName);
				}
			}

			public static class AudioClip
			{
				static System.Func<string, string>[] objectBundleFuncs = new System.Func<string, string>[]
				{
					SE,
					BGM,
					VOICE,
				};

				public static string SE(string dataPathName)
				{
					// The pattern is not anchored, so any path that contains "SE/", with that
					// exact case, resolves here. SE is tried before BGM and VOICE.
					var m = Regex.Match(dataPathName, @"SE\/.+");
					if (m.Success)
						return SE();

					return string.Empty;
				}

				public static string SE()
				{
					return "se.unity3d";
				}

				public static string BGM(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"BGM\/.+");
					if (m.Success)
						return BGM();

					return string.Empty;
				}

				public static string BGM()
				{
					return "bgm.unity3d";
				}

				public static string VOICE(string dataPathName)
				{
					var m = Regex.Match(dataPathName, @"VOICE\/.+");
					if (m.Success)
						return VOICE();

					return string.Empty;
				}

				public static string VOICE()
				{
					return "voice.unity3d";
				}

				public static string All(string dataPathName)
				{
					if (AssetBundlePathManager.IsTutorial)
					{
						return "tutorial.unity3d";
					}

					// Matchers run in the order SE, BGM, VOICE. A path that matches none of them
					// resolves to an empty string.
					return GetFunctionListFromBundleName(objectBundleFuncs, dataPathName);
				}
			}
		}
	}
}
