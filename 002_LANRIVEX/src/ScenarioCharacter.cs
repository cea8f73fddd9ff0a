/*
 * Loads and caches the body sprites, face sprites and effects for a scenario's left, center and
 * right character slots, then serves them by id. Bodies are cached under a key built from the
 * first two id elements, so ids that differ only in the rest share one body; faces are cached by
 * full id and effects by byte id. An id of 0 means an empty slot and is never loaded.
 * LoadCharacterData must complete before the getters return anything other than null or zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class ScenarioCharacter
{
    private DataloadManager.ScenarioDataLoader dataLoader;
    public ScenarioCharacter(DataloadManager.ScenarioDataLoader dataLoader)
    {
        this.dataLoader = dataLoader;

        characterBodys = new Dictionary<uint, CharaData>();
        characterFaces = new Dictionary<uint, Sprite>();
        characterEffects = new Dictionary<Byte, ScenarioEffectController>();
    }

    /// <summary>
    /// Pairs a body sprite with the face offset read from a text asset stored at the same path.
    /// </summary>
    class CharaData
    {
        public Sprite BodySprite;
        public Vector2 FaceOffset;
    }
    private Dictionary<uint, CharaData> characterBodys { get; set; }
    private Dictionary<uint, Sprite> characterFaces { get; set; }
    private Dictionary<Byte, ScenarioEffectController> characterEffects { get; set; }

    /// <summary>
    /// Outputs start as null and zero, and id 0 returns them unchanged. Body and face are looked up
    /// on their own, so either can stay null if only the other was loaded.
    /// </summary>
    public void GetCharacterSpriteSet(uint id,out Sprite body,out Vector2 faceOffset,out Sprite face)
    {
        body = null;
        face = null;
        faceOffset = Vector2.zero;

        if ( id == 0 )
        {
            return;
        }

        uint key = CharacterBodyKeyId(id);
        if ( characterBodys.ContainsKey(key) )
        {
            CharaData cd = characterBodys[key];
            body = cd.BodySprite;
            faceOffset = cd.FaceOffset;
        }
        if ( characterFaces.ContainsKey(id) )
        {
            face = characterFaces[id];
        }
    }

    public ScenarioEffectController GetCharacterEffect( Byte id )
    {
        if( characterEffects.ContainsKey(id) )
        {
            return characterEffects[id];
        }
        return null;
    }

    /// <summary>
    /// Loads one after another: the three sprites first, then the three effects. Ids already cached
    /// are skipped.
    /// </summary>
    public IEnumerator LoadCharacterData(GameObject standbyEffectRoot, Scenario data)
    {
        DataloadManager loader = G.dataloadManager;

        yield return loader.StartCoroutine(LoadCharacterSprite(data.left.char_id));
        yield return loader.StartCoroutine(LoadCharacterSprite(data.center.char_id));
        yield return loader.StartCoroutine(LoadCharacterSprite(data.right.char_id));

        //各キャラエフェクトロード
        yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.left.char_effect));
        yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.center.char_effect));
        yield return loader.StartCoroutine(LoadCharacterEffect(standbyEffectRoot, data.right.char_effect));
    }

    public IEnumerator LoadCharacterSprite(uint id)
    {
        if (id == 0)
        {
            yield break;
        }

        string folderPath = DataPathManager.ScenarioCharacterPrefabFolderPath(id);

        DataloadManager loader = G.dataloadManager;

        uint bodyKey = CharacterBodyKeyId( id );
        // A body is loaded only once per body key. Both the sprite and the offset are awaited
        // before the entry is added, so a cached entry is always complete.
        if (!characterBodys.ContainsKey(bodyKey))
        {
            CharaData chara = new CharaData();

            //  シナリオキャラクター　ボディ用プレファブ読み込み（スプライト）.
            string bodyPath = folderPath + ScenarioCharacterBodyPrefabName(id);
            yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(bodyPath, (Sprite sprite) => 
            {
                chara.BodySprite = sprite;
            }));

            // 顔オフセット読み込み（テキストアセット）.
            yield return loader.StartCoroutine(dataLoader.LoadAsTextAsset(bodyPath, (TextAsset textAsset) =>
            {
                if (textAsset != null)
                {
                    chara.FaceOffset = AnalysisFaceOffset(textAsset.text);
                }
            }));

            // The entry is added even if the sprite or text asset came back null, so that key is
            // never loaded again.
            characterBodys.Add(bodyKey, chara);
        }

        //シナリオキャラクター　フェイス用プレファブ読み込み.
        if (!characterFaces.ContainsKey(id))
        {
            yield return loader.StartCoroutine(dataLoader.LoadAsSpriteAsset(folderPath + ScenarioCharacterFacePrefabName( id), (Sprite sprite) =>
            {
                // The face is cached under the full id, unlike the body, so each expression
                // variant gets its own sprite.
                characterFaces.Add(id, sprite);
            }));
        }

    }

    /// <summary>
    /// Splits on newlines and uses the first line that does not start with "//" and has at least
    /// three comma fields. It ignores field 0 and returns (field 1, -field 2); for example
    /// "a,12.5,30" gives (12.5, -30). With no such line it returns zero, and a non-numeric field
    /// makes Single.Parse throw.
    /// </summary>
    public static Vector2 AnalysisFaceOffset(string faceOffsetText)
    {
        string[] lines = faceOffsetText.Split(new Char[] { '\n' });

        foreach (string line in lines)
        {
            if ( line.IndexOf("//") == 0 )
            {
                continue;
            }

            string[] offest = line.Split(new Char[] { ',' });
            if ( offest.Length < 3 )
            {
                continue;
            }

            //  ファイルは左下原点の値のため幅、高さ余計に加算処理されていることから処理を加える.
            return new Vector2((float)(Single.Parse(offest[1])), -(Single.Parse(offest[2])));
        }

        return Vector2.zero;
    }

    /// <summary>
    /// Each effect id is built once, using the standbyEffectRoot passed on that first load, and
    /// cached ids are skipped afterwards.
    /// </summary>
    private IEnumerator LoadCharacterEffect(GameObject standbyEffectRoot, Byte id)
    {
        if (id == 0)
        {
            yield break;
        }

        DataloadManager loader = G.dataloadManager;

        if (!characterEffects.ContainsKey(id))
        {
            yield return loader.StartCoroutine(ScenarioPlayer.LoadScenarioEffectObject(dataLoader, ScenarioEffect.eEFFECT_TYPE.CHARACTER, id, (ScenarioEffect data, GameObject effectObject)=> 
            {
                characterEffects.Add(id, new ScenarioEffectController(standbyEffectRoot, data, effectObject));
            }));
        }
    }

    private string ScenarioCharacterBodyPrefabName(uint id)
    {
        // （全身絵「１０９・１００４」）

        return NyIDParser.ScenarioCharacterBodyIdString(id);
    }

    private string ScenarioCharacterFacePrefabName(uint id)
    {
        // （表情差分「１０９・１００４」）
        return NyIDParser.ScenarioCharacterFaceIdString(id);
    }

    /// <summary>
    /// Combines the first two parsed elements as elements[0]*100 + elements[1]; for example,
    /// elements 109 and 4 give 10904. Any further element is dropped, which is what lets different
    /// expressions share one body.
    /// </summary>
    private uint CharacterBodyKeyId( uint id )
    {
        ushort[] elements = NyIDParser.ToUshortElementsForUint(id, NyIDParser.Type._32767_31_15);
        return (uint)(elements[0] * 100) + elements[1];
    }
}
