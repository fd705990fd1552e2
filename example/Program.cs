// The host's part, as BepInEx and the game would do it: the plugin is added to a GameObject, scenes
// are loaded and the patched game methods are called once each, then what the plugin made is
// printed.
using Discord;
using Sandbox;
using TexturePatcher;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using static Host;

internal static class Program
{
    private static void Main()
    {
        // BepInEx: the plugin is added to a GameObject, which calls its Awake.
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();

        // The level: its HUD is translated 0.3 s after the load.
        TMP_Text[] hud = null;
        // The HUD objects are created inside the load callback, so they belong to Level 4-2. hud
        // stays null until that callback has run.
        SceneManager.LoadScene("Level 4-2", () => hud = AddHud());
        EngineLoop.Advance(0.3f);
        Print("HUD", string.Join(", ", hud.Select(text => text.text)));

        // Two active movement cheats are registered, but only flight gets a key, f, so noclip is
        // listed with a blank key. RenderCheatsInfo is private and is reached by name.
        var cheats = Add<CheatsManager>(null, "Cheats Manager");
        cheats.RegisterCheat(new SimpleCheat("ultrakill.flight", true), "movement");
        cheats.RegisterCheat(new SimpleCheat("ultrakill.noclip", true), "movement");
        Add<CheatBinds>(null, "Cheat Binds").SetBinding("ultrakill.flight", "f");
        var cheatsInfo = Add<CheatsController>(null, "Cheats Controller").cheatsInfo = Add<TextMeshProUGUI>(null, "Cheats Info");
        Call(cheats, "RenderCheatsInfo");
        Print("Trucos", cheatsInfo.text);

        // With 12 secrets against thresholds 0, 10, 20, 30 and 40, the three variants above 12 are
        // locked. Skip(1) leaves template 0 out of the printout.
        GameProgressSaver.SetTotalSecretsFound(12);
        GunColorController.requiredSecrets = new[] { 0, 10, 20, 30, 40 };
        var colorGetter = Add<GunColorTypeGetter>(null, "Gun Color Type Getter");
        TMP_Text[] templateTexts = Enumerable.Range(0, 5).Select(i => (TMP_Text)Add<TextMeshProUGUI>(null, "Template " + i)).ToArray();
        Set(colorGetter, "templateTexts", templateTexts);
        Call(colorGetter, "OnEnable");
        Print("Colores", string.Join(" | ", templateTexts.Select((text, i) => $"{i}: {text.text}").Skip(1)));

        var finalRank = Add<FinalRank>(null, "Final Rank");
        finalRank.extraInfo = Add<TextMeshProUGUI>(null, "Extra Info");
        // No restarts, no damage, no major assists and no cheats. The private noRestarts and
        // noDamage flags are read back by name after the text.
        finalRank.SetInfo(0, false, false, false);
        Print("Resumen", $"{finalRank.extraInfo.text}noRestarts={Get(finalRank, "noRestarts")}, noDamage={Get(finalRank, "noDamage")}");

        var magnet = Add<Nailgun>(null, "Magnet Nailgun");
        magnet.ammoText = Add<TextMeshProUGUI>(null, "Ammo");
        // Start is private and run by name. The magnet gun's ammo font size is printed afterwards.
        Call(magnet, "Start");
        Print("Munición del Magnet", magnet.ammoText.fontSize);

        // The camera goes first because Nailgun.Start reads the CameraController singleton, which
        // is set only once the camera's Awake has run.
        Add<CameraController>(null, "Main Camera");
        var zapperGun = Add<Nailgun>(null, "Zapper Nailgun");
        var zapper = Add<Zapper>(null, "Zapper");
        // A distance of 12.3 within a maximum of 30, not blocked, so the status shows the
        // distance.
        zapper.distance = 12.3f;
        zapper.maxDistance = 30f;
        Set(zapperGun, "currentZapper", zapper);
        var statusText = Add<TextMeshProUGUI>(null, "Status");
        Set(zapperGun, "statusText", statusText);
        Call(zapperGun, "Start");
        Call(zapperGun, "UpdateZapHud");
        Print("Zapper", statusText.text);

        // Difficulty 3 indexes diffNames, which gives VIOLENT. Style and rank come from
        // cachedActivity, and the translated activity lands in SentActivity, whose Value throws if
        // nothing was sent.
        Add<PrefsManager>(null, "Prefs Manager").SetInt("difficulty", 3);
        Add<PresenceController>(null, "Presence").diffNames = new[] { "HARMLESS", "LENIENT", "STANDARD", "VIOLENT", "BRUTAL", "ULTRAKILL MUST DIE" };
        var discord = Add<DiscordController>(null, "Discord Controller");
        var activityManager = new ActivityManager();
        Set(discord, "cachedActivity", new Activity { Details = "STYLE: 1234", Assets = new ActivityAssets { SmallText = "Supreme" } });
        Set(discord, "activityManager", activityManager);
        Call(discord, "SendActivity");
        Activity sent = activityManager.SentActivity.Value;
        Print("Discord", $"{sent.Details} | {sent.State} | {sent.Assets.SmallText} | {sent.Assets.LargeText}");

        var slotMenu = Add<SaveSlotMenu>(null, "Save Slot Menu");
        var slot = Add<SlotRowPanel>(null, "Slot");
        slot.stateLabel = Add<TextMeshProUGUI>(null, "State");
        // A default SlotData has exists false and prints as an empty slot. The second call, with
        // level 6 and difficulty 2, prints a level and a difficulty.
        Call(slotMenu, "UpdateSlotState", slot, new SaveSlotMenu.SlotData());
        Print("Slot vacío", slot.stateLabel.text);
        Call(slotMenu, "UpdateSlotState", slot, new SaveSlotMenu.SlotData { exists = true, highestLvlNumber = 6, highestDifficulty = 2 });
        Print("Slot", slot.stateLabel.text);

        // The velocity (3, 12, 4) has magnitude 13 and horizontal speed 5. Type 2 selects the
        // horizontal display.
        Add<PlayerTracker>(null, "Player").playerVelocity = new Vector3(3f, 12f, 4f);
        var speedometer = Add<Speedometer>(null, "Speedometer");
        var speedText = Add<TextMeshProUGUI>(null, "Speed");
        Set(speedometer, "textMesh", speedText);
        Set(speedometer, "type", 2);
        Call(speedometer, "FixedUpdate");
        Print("Velocímetro", speedText.text);

        // 2.46 hours print as 2.5h.
        Add<SteamController>(null, "Steam").sandboxStats = new SandboxStats { brushesBuilt = 14, propsSpawned = 9, enemiesSpawned = 31, hoursSpend = 2.46f };
        var stats = Add<StatsDisplay>(null, "Stats");
        var statsText = Add<TextMeshProUGUI>(null, "Stats Text");
        Set(stats, "textContent", statsText);
        stats.UpdateDisplay();
        Print("Sandbox", statsText.text);

        var styleHud = Add<StyleHUD>(null, "Style HUD");
        // drillhit is printed in quotes because it translates to an empty string.
        Print("Estilo", $"{styleHud.GetLocalizedName("ultrakill.headshot")} | '{styleHud.GetLocalizedName("ultrakill.drillhit")}' | {styleHud.GetLocalizedName("BISHOP CAPTURE")} | {styleHud.GetLocalizedName("ZAPPED")}");

        // The coin scene.
        CrateCounter crateCounter = null;
        // The counter and the HUD receiver are created in the load callback, with 7 coins.
        // CoinsToPoints then adds 700 to the money and empties savedCoins.
        SceneManager.LoadScene("388594c020ef7c240afc673f062e6425", () =>
        {
            crateCounter = Add<CrateCounter>(null, "Crate Counter");
            Set(crateCounter, "savedCoins", 7);
            Add<HudMessageReceiver>(null, "Hud Message Receiver");
        });
        crateCounter.CoinsToPoints();
        Print("Monedas", $"{MonoSingleton<HudMessageReceiver>.Instance.LastMessage} (dinero: {GameProgressSaver.GetMoney()}, monedas: {Get(crateCounter, "savedCoins")})");

        // The 5-S scene: its TV plays the translated video.
        VideoPlayer player = null;
        // The VideoPlayer sits at Table top/TV/Screen under Exit Lobby Interior. The frames are
        // stepped before its url and isPlaying are read.
        SceneManager.LoadScene("1567f75bc4488644684d7a25471dbe95", () =>
            player = Add<VideoPlayer>(new GameObject("Exit Lobby Interior"), "Table top/TV/Screen"));
        EngineLoop.Advance(0.1f);
        Print("Video 5-S", $"{Path.GetFileName(player.url)} (reproduciendo: {player.isPlaying})");
    }

    private static void Print(string label, object value)
    {
        Console.WriteLine($"== {label}: {value}");
    }
}
