/*
 * Builds the resource path strings used by the loader. Asset-bundle paths get an extension and a
 * fixed root; models, motions, scenario assets, sounds and icons get names without extensions.
 * Numeric parts are zero-padded with D2 or D3 formats, so the names have fixed-width fields.
 */
using System.Text;
using LANRIVEX.Units;
using LANRIVEX.Tables;

/// <summary>
/// dataLoadManagerの各ディレクトリパスを管理する
/// </summary>
public static class DataPathManager {
    static string AssetPath(string dataPathName) {
        // Every asset-bundle path shares this lowercase prefix; e.g.
        // PrefabAssetPath("Players/Base/pc_lobby") gives
        // "assets/assetbundle_resources/Players/Base/pc_lobby.prefab".
        return "assets/assetbundle_resources/" + dataPathName;
    }

    public static string PrefabAssetPath(string dataPathName) {
        return AssetPath(dataPathName + ".prefab");
	}

    public static string TextureAssetPath(string dataPathName) {
        return AssetPath(dataPathName + ".png");
	}
    
    public static string TextAssetPath(string dataPathName) {
        return AssetPath(dataPathName + ".txt");
    }

    public static string AnimationAssetPath(string dataPathName) {
        return AssetPath(dataPathName + ".anim");
    }

    /// <summary>
    /// Resolves the map id to a name through NyIDParser and wraps it as a prefab path.
    /// </summary>
    public static string FieldAssetPath(ushort id) {
        return DataPathManager.PrefabAssetPath(NyIDParser.MapPathFromID(id));
    }

	public static string AudioClipAssetPath(string dataPathName) {
		return AssetPath(dataPathName + ".mp3");
	}

	public static string AudioClipWavAssetPath(string dataPathName) {
		return AssetPath(dataPathName + ".wav");
	}    

    // -------------------------------------------
    //  PlayerModel
    // -------------------------------------------

    static string PlayerModelAssetName(byte type, byte model, byte color) {
        // Type 1, model 5, color 2 gives "Players/01/005/pc_01_005_002"; type and model appear
        // both in the folders and in the file name.
        return "Players/"+type.ToString("D2")+"/"+model.ToString("D3")+"/pc_"+type.ToString("D2")+"_"+model.ToString("D3")+"_"+color.ToString("D3");
    }

    public static string PlayerModelAssetName(uint id) {
        byte [] id_list = new byte[4];
        id_list = NyIDParser.PcNpcBytesFromID(id);
        // Only the first three bytes of the parsed id are used, as type, model and color.
        byte atoType = id_list[1 - 1];
        byte model = id_list[2 - 1];
        byte color = id_list[3 - 1];
        return PlayerModelAssetName(atoType, model, color);
    }

    public static string DefaultColorPlayerModelAssetName(uint id) {
        byte[] id_list = new byte[4];
        id_list = NyIDParser.PcNpcBytesFromID(id);
        byte type = id_list[1 - 1];
        byte model = id_list[2 - 1];
        // Same lookup as above but with color fixed at 0, giving the _000 variant of the model.
        byte defaultColor = 0;
        return PlayerModelAssetName(type, model, defaultColor);
    }

    /// <summary>
    /// All classes share the lobby model "Players/Base/pc_lobby"; only battle models are per class,
    /// named from the lowercased enum member name.
    /// </summary>
    public static string PlayerModelAssetName(eCLASS classCode, bool isBattle) {
        // 'SWC'では画像データで帽子や武器をとったキャラ画像を使っているため
        // base_000の概念はないと考える
        StringBuilder builder = new StringBuilder();
        builder.Append("Players/Base/");
        if(isBattle) {
            builder.Append("pc_battle_");
            builder.Append(classCode.ToString().ToLower());
        } else {
            builder.Append("pc_lobby");
        }
        return builder.ToString();
    }

    // -------------------------------------------
    //  NpcModel
    // -------------------------------------------

    public static string NpcModelAssetName(byte type, byte model, byte color) {
        return "NPCs/" + type.ToString("D2") + "/" + model.ToString("D3") + "/np_" + type.ToString("D2") + "_" + model.ToString("D3") + "_" + color.ToString("D3");
    }

    public static string PlayerMotionName(byte category, eUNITMOTION motionid) {
        // Motions in the monster range always use category 31, whatever the argument; otherwise
        // category 2 with motion 10 gives "pm_02_010".
        if(motionid >= eUNITMOTION.MOTION_MONSTER_START && motionid <= eUNITMOTION.MOTION_MONSTER_END) {
    		return "pm_31_"+((byte)motionid).ToString("D3");
        } else {
		    return "pm_"+category.ToString("D2")+"_"+((byte)motionid).ToString("D3");
        }
    }

    public static string NpcMotionName(byte type, byte number, eUNITMOTION motionid) {
        // E.g. type 3, number 12, motion 4 gives "nm_03_012_004".
        return "nm_" + type.ToString("D2") + "_" + number.ToString("D3") + "_" + ((byte)motionid).ToString("D3");
    }

    // -------------------------------------------
    //シナリオ画面
    // -------------------------------------------
    enum eSCENARIODATATYPE {
        BG,
        CHARACTER,
        VOICE,
        SE,
        BGM,
    }

    /// <summary>
    /// BG, CHARACTER and VOICE extend "TalkScene/", but SE and BGM replace it with the sound
    /// folders, the same ones AudioManager loads from.
    /// </summary>
    static string ScenarioPrefabFolderPath(eSCENARIODATATYPE type) {
        string path = "TalkScene/";

        switch (type){
            case eSCENARIODATATYPE.BG:
                path += "Bg/";
                break;
            case eSCENARIODATATYPE.CHARACTER:
                path += "Character/";
                break;
            case eSCENARIODATATYPE.VOICE:
                path += "ScenarioVoice/";
                break;
            case eSCENARIODATATYPE.SE:
                path = "Sounds/SE/";
                break;
            case eSCENARIODATATYPE.BGM:
                path = "Sounds/BGM/";
                break;
        }
        return path;
    }

    public static string ScenarioCharacterPrefabFolderPath(uint id) {
        string path = ScenarioPrefabFolderPath(eSCENARIODATATYPE.CHARACTER);
        // The folder path ends with a slash so callers can append a file name.
        return path + NyIDParser.ScenarioCharacterIdStringForFolder(id) + "/";
    }

    public static string ScenarioBackGroundPrefabPath(ushort id) {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.BG) + NyIDParser.ScenarioBgIdString(id);
    }

    public static string ScenarioVoicePrefabPath(ushort id) {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.VOICE) + NyIDParser.ScenarioVoiceIdString(id);
    }

    public static string ScenarioSEPrefabPath(ushort id) {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.SE) + NyIDParser.SEIdString(id);
    }

    public static string ScenarioBGMPrefabPath(ushort id) {
        return ScenarioPrefabFolderPath(eSCENARIODATATYPE.BGM) + NyIDParser.BGMIdString(id);
    }

    public static string BossImagePrefabPath(byte[] elements) {
        // Needs at least three elements: {2, 15, 1} gives "BossIcons/bo_02_015_001".
        return string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}",elements[0],elements[1],elements[2]);
    }

    public static string DefaultBossImagePrefabPath(byte[] elements) {
        // Uses only the first two elements and fixes the last field at 000.
        return string.Format("BossIcons/bo_{0:D2}_{1:D3}_{2:D3}", elements[0], elements[1], 0);
    }

    public static string AreaImagePrefabPath(byte area_model_id) {
        // Id 7 gives "LevelIcons/tmb_ma_007".
        return "LevelIcons/tmb_ma_" + area_model_id.ToString("D3");
    }

    public static string AreaEventBannerPath(string area_banner_id) {
        // The banner id is appended as given, without padding.
        return "QuestIcons/ea_" + area_banner_id;
    }
}
