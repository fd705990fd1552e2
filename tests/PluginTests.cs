/*
 * Tests the loaded plugin against a simulated engine host. They check which game methods the
 * plugin's Harmony patches target, and that HUD titles are translated only in level scenes and
 * only after a delay. They also check that the FiveS scene's TV screen plays a video file found
 * beside the plugin assembly. Time moves only through EngineLoop.Advance and Step, and each scene
 * load takes a callback that builds the objects the plugin searches for.
 */
using HarmonyLib;
using TexturePatcher;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;
using static Host;

public class PluginTests : PluginTest
{
    /// <summary>
    /// Scene name loaded by LoadFiveS and by the retry test.
    /// </summary>
    private const string FiveS = "1567f75bc4488644684d7a25471dbe95";

    /// <summary>
    /// The error test renames this file for one step, so every test depends on it sitting beside
    /// the plugin assembly.
    /// </summary>
    private static string VideoPath => Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "5-S end video new.webm");

    [Fact]
    public void Load_AppliesEveryPatchClassAndKeepsThePluginAcrossScenes()
    {
        // Keeps only methods patched under the plugin's Harmony id and sorts them ordinally, so
        // the comparison does not depend on patch order.
        string[] patched = Harmony.GetAllPatchedMethods()
            .Where(method => Harmony.GetPatchInfo(method).Owners.Contains("com.seltato.texturepatcher"))
            .Select(method => method.DeclaringType.Name + "." + method.Name)
            .OrderBy(name => name, StringComparer.Ordinal)
            .ToArray();

        Assert.Equal(new[]
        {
            "CheatsManager.RebuildMenu", "CheatsManager.RenderCheatsInfo", "CrateCounter.CoinsToPoints",
            "DiscordController.SendActivity", "FinalRank.SetInfo", "GunColorTypeGetter.OnEnable", "Nailgun.Start",
            "Nailgun.UpdateZapHud", "SaveSlotMenu.UpdateSlotState", "Speedometer.FixedUpdate",
            "StatsDisplay.UpdateDisplay", "StyleHUD.AscendRank", "StyleHUD.DescendRank", "StyleHUD.GetLocalizedName"
        }, patched);
        // SetInfo appears once in the list above but carries two prefixes.
        Assert.Equal(2, Harmony.GetPatchInfo(typeof(FinalRank).GetMethod("SetInfo")).Prefixes.Count);

        // A fresh scene must not remove the manager object, which shows the plugin outlives scene
        // loads.
        NewScene();
        Assert.NotNull(GameObject.Find("BepInEx_Manager"));
    }

    [Fact]
    public void LevelLoad_TranslatesBothHudVariantsAfterTheDelay()
    {
        TMP_Text[] titles = null;
        SceneManager.LoadScene("Level 1-1", () => titles = AddHud());

        // Titles are still English at 0.25 s but translated at 0.35 s, which places the delayed
        // pass between the two.
        EngineLoop.Advance(0.25f);
        Assert.Equal("Health", titles[0].text);

        EngineLoop.Advance(0.1f);
        string[] spanish = { "SALUD", "RESISTENCIA", "ARMA", "BRAZO", "RAILCANNON", "VELOCIDAD" };
        // Six titles per HUD variant, and both variants receive the same Spanish text.
        Assert.Equal(spanish.Concat(spanish), titles.Select(title => title.text));
    }

    [Fact]
    public void SceneSwitch_LeavesIntroBootstrapAndMainMenuAlone()
    {
        // These scenes are skipped, so the first title stays English even after 0.5 s.
        foreach (string scene in new[] { "Intro", "Bootstrap", "Main Menu" })
        {
            TMP_Text[] titles = null;
            SceneManager.LoadScene(scene, () => titles = AddHud());
            EngineLoop.Advance(0.5f);
            Assert.Equal("Health", titles[0].text);
        }
    }

    [Fact]
    public void SceneSwitch_StopsThePendingHudPass()
    {
        TMP_Text[] titles = null;
        SceneManager.LoadScene("Level 1-2", () => titles = AddHud());
        EngineLoop.Advance(0.2f);

        GameObject canvas = null;
        // Calling the switch handler 0.2 s in restarts the wait: 0.2 s later the text is still
        // English, and after 0.35 s it is translated.
        Core.HandleSceneSwitch(SceneManager.GetActiveScene(), ref canvas);
        Assert.Equal("Canvas", canvas.name);

        EngineLoop.Advance(0.2f);
        Assert.Equal("Health", titles[0].text);
        EngineLoop.Advance(0.15f);
        Assert.Equal("SALUD", titles[0].text);
    }

    [Fact]
    public void FiveSLoad_PlaysTheTranslatedVideo()
    {
        VideoPlayer player = LoadFiveS();
        EngineLoop.Advance(0.1f);

        Assert.Equal(VideoSource.Url, player.source);
        Assert.Equal(VideoPath, player.url);
        Assert.True(player.isPlaying);
    }

    [Fact]
    public void FiveSLoad_RetriesUntilThePlayerAppears()
    {
        GameObject lobby = null;
        SceneManager.LoadScene(FiveS, () => lobby = new GameObject("Exit Lobby Interior"));
        // No player exists for 1.2 s; the plugin keeps looking and starts it within 0.6 s of its
        // appearance.
        EngineLoop.Advance(1.2f);

        VideoPlayer player = Add<VideoPlayer>(lobby, "Table top/TV/Screen");
        EngineLoop.Advance(0.6f);
        Assert.True(player.isPlaying);
    }

    [Fact]
    public void FiveSLoad_RetriesSoonAfterAPlayerError()
    {
        VideoPlayer player = LoadFiveS();
        EngineLoop.Step();

        // The player fails to read the file that it is preparing.
        File.Move(VideoPath, VideoPath + ".away");
        // The finally block restores the file even if Step throws, so later tests still find the
        // video.
        try
        {
            EngineLoop.Step();
        }
        finally
        {
            File.Move(VideoPath + ".away", VideoPath);
        }
        Assert.False(player.isPlaying);

        EngineLoop.Advance(0.6f);
        Assert.True(player.isPlaying);
    }

    [Fact]
    public void Shutdown_UndoesTheSetUpAndLetsInitializeRunAgain()
    {
        // Destroying the plugin undoes its setup, so the player never gets a url.
        UnityEngine.Object.Destroy(LoadedPlugin);
        VideoPlayer player = LoadFiveS();
        EngineLoop.Advance(1f);
        Assert.Null(player.url);

        // Calling Initialize again, found by name through reflection, brings video playback back.
        typeof(Plugin).Assembly.GetType("TexturePatcher.VideoPatcher").GetMethod("Initialize").Invoke(null, null);
        player = LoadFiveS();
        EngineLoop.Advance(0.1f);
        Assert.True(player.isPlaying);
    }

    private static VideoPlayer LoadFiveS()
    {
        VideoPlayer player = null;
        // Builds the path the plugin expects: an Exit Lobby Interior root with the player at Table
        // top/TV/Screen.
        SceneManager.LoadScene(FiveS, () => player = Add<VideoPlayer>(new GameObject("Exit Lobby Interior"), "Table top/TV/Screen"));
        return player;
    }
}
