/*
 * Checks that an arena judgement panel loaded from a view file and copied fills its own labels and
 * gauge while the loaded prefab keeps its empty texts. The test writes the JSON view into a fresh
 * temporary resources folder and points LANRIVEX_RESOURCES at it. It then resets the engine loop,
 * loads and instantiates the prefab, adds the component and sets both teams. The finally block
 * restores the variable, deletes the folder and resets the loop again.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit never runs tests of one collection in parallel, and these tests share an environment
/// variable and the engine loop.
/// </summary>
[Collection("Engine")]
public class UiComponentTests
{
    // The arena judgement panel as a view file: the root's Art_GameObjectList names its parts,
    // "list0" has a list of its own for the HP gauges.
    const string JudgementView = @"{
  ""name"": ""pre_Pnl_arenaJudgement"",
  ""components"": [ { ""type"": ""Art_GameObjectList"", ""GameObjectList"": [
    { ""name"": ""list0"", ""obj"": ""@Grp_gauge"" },
    { ""name"": ""text0"", ""obj"": ""@Lbl_killFriend"" },
    { ""name"": ""text1"", ""obj"": ""@Lbl_killEnemy"" } ] } ],
  ""children"": [
    { ""name"": ""Grp_gauge"",
      ""components"": [ { ""type"": ""Art_GameObjectList"", ""GameObjectList"": [
        { ""name"": ""text0"", ""obj"": ""@Grp_gauge/Lbl_hpFriend"" },
        { ""name"": ""icon0"", ""obj"": ""@Grp_gauge/Spr_hpFriend"" },
        { ""name"": ""text1"", ""obj"": ""@Grp_gauge/Lbl_hpEnemy"" },
        { ""name"": ""icon1"", ""obj"": ""@Grp_gauge/Spr_hpEnemy"" } ] } ],
      ""children"": [
        { ""name"": ""Lbl_hpFriend"", ""components"": [ ""UILabel"" ] },
        { ""name"": ""Spr_hpFriend"", ""components"": [ ""UISprite"" ] },
        { ""name"": ""Lbl_hpEnemy"", ""components"": [ ""UILabel"" ] },
        { ""name"": ""Spr_hpEnemy"", ""components"": [ ""UISprite"" ] } ] },
    { ""name"": ""Lbl_killFriend"", ""components"": [ ""UILabel"" ] },
    { ""name"": ""Lbl_killEnemy"", ""components"": [ ""UILabel"" ] } ]
}";

    /// <summary>
    /// Unity's Find returns null for a missing path, so a wrong path fails here with a
    /// NullReferenceException rather than with an assertion.
    /// </summary>
    static string Text(GameObject root, string path)
    {
        return root.transform.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ArenaJudgement_FillsTheLabelsOfItsOwnCopy()
    {
        // Kept so the finally block can restore whatever value the process had, null included.
        string saved = Environment.GetEnvironmentVariable("LANRIVEX_RESOURCES");
        // A Guid in "N" format gives 32 hex digits with no hyphens, so each run gets its own
        // folder.
        string resources = Path.Combine(Path.GetTempPath(), "lanrivex-ui-" + Guid.NewGuid().ToString("N"));
        // The folder and file name follow the path that Resources.Load asks for below.
        string dir = Path.Combine(resources, "UI", "Battle", "Component");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "pre_Pnl_arenaJudgement.prefab.json"), JudgementView);
        try
        {
            Environment.SetEnvironmentVariable("LANRIVEX_RESOURCES", resources);
            EngineLoop.Reset();
            GameObject prefab = Resources.Load("UI/Battle/Component/pre_Pnl_arenaJudgement") as GameObject;
            GameObject panel = UnityEngine.Object.Instantiate(prefab);

            // Awake sets the component up from the named parts, the nested list included.
            ArenaJudgementComponent judgement = panel.AddComponent<ArenaJudgementComponent>();
            // The friend's 0.755 is expected as "75%" below, so 75.5 comes out as 75 and is not
            // rounded up to 76.
            judgement.SetJudgementInfo(ArenaJudgementComponent.eTeam.FRIEND, 0.755f, 3);
            judgement.SetJudgementInfo(ArenaJudgementComponent.eTeam.ENEMY, 0.5f, 12);

            Assert.Equal("3", Text(panel, "Lbl_killFriend"));
            Assert.Equal("12", Text(panel, "Lbl_killEnemy"));
            Assert.Equal("75%", Text(panel, "Grp_gauge/Lbl_hpFriend"));
            Assert.Equal("50%", Text(panel, "Grp_gauge/Lbl_hpEnemy"));
            // The last argument makes xUnit compare the fill amount to three decimal places.
            Assert.Equal(0.755f, panel.transform.Find("Grp_gauge/Spr_hpFriend").GetComponent<UISprite>().fillAmount, 3);

            // The copy's lists name the copy's parts: the prefab is left as it was.
            Assert.Equal("", Text(prefab, "Lbl_killFriend"));
            Assert.Equal("", Text(prefab, "Grp_gauge/Lbl_hpFriend"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANRIVEX_RESOURCES", saved);
            Directory.Delete(resources, true);
            // Reset again after the folder is gone so that later tests in the collection start
            // from a fresh loop.
            EngineLoop.Reset();
        }
    }
}
