/*
 * Checks the plugin's Spanish texts one game screen at a time. Each case builds the game objects
 * it needs through Host's Add, Set, Get and Call, then runs the game method the plugin patches and
 * compares the text left behind with the expected string. Singletons are read through
 * MonoSingleton Instance, so the helpers at the bottom add the managers a method looks up
 * (CheatBinds, PresenceController, PrefsManager, CameraController, PlayerTracker) before the call.
 * Most cases start with NewScene. GameProgressSaver keeps money in a static field, so the coin
 * cases compare against the amount read before the call.
 */
using Discord;
using Sandbox;
using TexturePatcher;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Host;

public class PatchTests : PluginTest
{
    /// <summary>
    /// Seven names, so DiffNames.Length is 7, which is one past the last index. The entry at index
    /// 6, CUSTOM, exists, yet the save slot case with difficulty 6 still expects an unknown
    /// difficulty.
    /// </summary>
    private static readonly string[] DiffNames = { "HARMLESS", "LENIENT", "STANDARD", "VIOLENT", "BRUTAL", "ULTRAKILL MUST DIE", "CUSTOM" };

    [Fact]
    public void RenderCheatsInfo_ListsActiveCheatsWithTheirKeys()
    {
        // RenderCheats binds only ultrakill.flight, to f, and it shows as [F] in upper case.
        // Noclip has no key and gets a blank between the brackets. Both names are translated and
        // kept in the order they were registered.
        TMP_Text info = RenderCheats(false, new SimpleCheat("ultrakill.flight", true), new SimpleCheat("ultrakill.noclip", true));

        Assert.Equal("[<color=orange>F</color>] <color=white>Volar</color>\n[<color=orange> </color>] <color=white>Noclip</color>\n", info.text);
    }

    [Fact]
    public void RenderCheatsInfo_PutsTheWarningsFirstAndSkipsInactiveCheats()
    {
        // The navmesh is marked dirty, so its red warning comes first, followed by the note for
        // the active spawner arm. Blind-enemies is inactive and left out. mod.custom has no
        // translation and is listed as it stands.
        TMP_Text info = RenderCheats(true, new SimpleCheat("ultrakill.spawner-arm", true), new SimpleCheat("ultrakill.blind-enemies", false), new SimpleCheat("mod.custom", true));

        Assert.Equal(
            "<color=red>NAVMESH DESACTUALIZADO\n<size=12>(Reconstruir la navegación en el menú de trucos)</size></color>\n\n" +
            "<color=#C2D7FF>Brazo spawner en el slot 6</color>\n\n" +
            "[<color=orange> </color>] <color=white>Brazo Spawner</color>\n[<color=orange> </color>] <color=white>mod.custom</color>\n",
            info.text);
    }

    [Fact]
    public void GunColorShop_ShowsTheSoulOrbsOnLockedVariants()
    {
        NewScene();
        // With 12 secrets against thresholds 0, 10, 20, 30 and 40, templates 0 and 1 are reached
        // (12 >= 10) and stay null. The three out of reach read 12 / 20, 12 / 30 and 12 / 40.
        GameProgressSaver.SetTotalSecretsFound(12);
        GunColorController.requiredSecrets = new[] { 0, 10, 20, 30, 40 };
        var getter = Add<GunColorTypeGetter>(null, "Gun Color Type Getter");
        TMP_Text[] texts = Enumerable.Range(0, 5).Select(i => (TMP_Text)Add<TextMeshProUGUI>(null, "Template " + i)).ToArray();
        Set(getter, "templateTexts", texts);

        Call(getter, "OnEnable");

        Assert.Equal(new[] { null, null, "ORBES DE ALMA: 12 / 20", "ORBES DE ALMA: 12 / 30", "ORBES DE ALMA: 12 / 40" }, texts.Select(text => text.text));
    }

    [Fact]
    public void FinalRank_WritesTheBonusesWithTheirPointsAndSetsTheFlags()
    {
        FinalRank rank = NewFinalRank();

        // No restarts and no damage give two bonus lines, each with its points. 5000 appears as
        // 5,000, the grouping of StatsManager.DivideMoney. Read back by name, noRestarts and
        // noDamage are set and majorAssists is clear.
        rank.SetInfo(0, false, false, false);

        Assert.Equal("+ SIN REINICIOS\n  (+500<color=orange>P</color>)\n+ <color=orange>SIN DAÑOS</color>\n  (+5,000<color=orange>P</color>)\n", rank.extraInfo.text);
        Assert.Equal(new object[] { true, false, true }, new[] { "noRestarts", "majorAssists", "noDamage" }.Select(flag => Get(rank, flag)));
    }

    [Fact]
    public void FinalRank_DropsThePointsAtThreeBonusesAndCountsRestarts()
    {
        FinalRank rank = NewFinalRank();
        // Cheats add a third line, and with three lines no point amounts are written at all.
        rank.SetInfo(0, false, false, true);
        Assert.Equal("- <color=#44FF45>TRUCOS USADOS</color>\n+ SIN REINICIOS\n+ <color=orange>SIN DAÑOS</color>\n", rank.extraInfo.text);

        rank = NewFinalRank();
        // Three restarts with damage and major assists give two lines: the assists line and "- 3
        // REINICIOS", which replace both bonuses. The flags turn to false, true, false.
        rank.SetInfo(3, true, true, false);
        Assert.Equal("- <color=#4C99E6>AYUDAS MAYORES USADAS</color>\n- <color=red>3</color> REINICIOS\n", rank.extraInfo.text);
        Assert.Equal(new object[] { false, true, false }, new[] { "noRestarts", "majorAssists", "noDamage" }.Select(flag => Get(rank, flag)));
    }

    [Fact]
    public void CoinsToPoints_PaysTheCoinsInTheCoinScene()
    {
        // Money is static and never reset between tests, so the check is relative: 7 coins at 100
        // each add 700.
        int money = GameProgressSaver.GetMoney();
        CrateCounter counter = LoadCoinScene("388594c020ef7c240afc673f062e6425");

        counter.CoinsToPoints();

        Assert.Equal(money + 700, GameProgressSaver.GetMoney());
        // In the coin scene's name the translated message reaches the HUD. In both coin cases
        // savedCoins ends at 0, as CrateCounter.CoinsToPoints leaves it.
        Assert.Equal("<color=grey>TRANSACCIÓN COMPLETA:</color> 7 MONEDAS <color=orange>=></color> 700<color=orange>P</color>", MonoSingleton<HudMessageReceiver>.Instance.LastMessage);
        Assert.Equal(0, Get(counter, "savedCoins"));
    }

    [Fact]
    public void CoinsToPoints_LeavesTheConversionToTheGameInAnotherScene()
    {
        int money = GameProgressSaver.GetMoney();
        CrateCounter counter = LoadCoinScene("Level 4-2");

        counter.CoinsToPoints();

        Assert.Equal(money + 700, GameProgressSaver.GetMoney());
        // The fresh HudMessageReceiver starts with LastMessage null, and in any other scene it
        // stays null. The 700 is still paid by the game's own conversion.
        Assert.Null(MonoSingleton<HudMessageReceiver>.Instance.LastMessage);
        Assert.Equal(0, Get(counter, "savedCoins"));
    }

    [Fact]
    public void Nailgun_EnlargesTheMagnetAmmoAndShowsTheZapperDistance()
    {
        NewScene();
        var magnet = Add<Nailgun>(null, "Magnet Nailgun");
        magnet.ammoText = Add<TextMeshProUGUI>(null, "Ammo");
        // Start is private and run by name. The magnet gun has no zapper, and its ammo text ends
        // at font size 220.
        Call(magnet, "Start");
        Assert.Equal(220f, magnet.ammoText.fontSize);

        (Nailgun gun, TMP_Text status) = NewZapperGun();
        var zapper = Add<Zapper>(null, "Zapper");
        zapper.distance = 12.34f;
        zapper.maxDistance = 30f;
        Set(gun, "currentZapper", zapper);
        Call(gun, "UpdateZapHud");
        // 12.34 is shown with one decimal, 12.3.
        Assert.Equal("DISTANCIA: 12.3", status.text);
    }

    [Fact]
    public void ZapperHud_ReportsEachState()
    {
        NewScene();
        (Nailgun gun, TMP_Text status) = NewZapperGun();
        var zapper = Add<Zapper>(null, "Zapper");
        // Blocked is reported before range, even though distance 40 is also past the maximum of
        // 30. Once unblocked, 40 > 30 reads as out of range.
        zapper.distance = 40f;
        zapper.maxDistance = 30f;
        zapper.raycastBlocked = true;
        Set(gun, "currentZapper", zapper);
        Assert.Equal("BLOQUEADO", ZapHud(gun, status));
        zapper.raycastBlocked = false;
        Assert.Equal("FUERA DE RANGO", ZapHud(gun, status));

        // With no zapper attached, the camera's ray looks for a live enemy within range.
        Set(gun, "currentZapper", null);
        // gun.zapper stays set. No sphere collider exists yet, so the ray finds nothing.
        gun.zapper = zapper;
        Assert.Equal("SIN OBJETIVO", ZapHud(gun, status));
        var enemy = Add<SphereCollider>(null, "Enemy");
        // Layer 10 is an enemy layer in LayerMaskDefaults. The camera stands at the origin looking
        // along +z, so the ray meets this sphere of radius 0.5 at 19.5.
        enemy.gameObject.layer = 10;
        enemy.transform.position = new Vector3(0f, 0f, 20f);
        var eid = Add<EnemyIdentifier>(null, "Enemy Identifier");
        // The EnemyIdentifier is reached through the eid of an EnemyIdentifierIdentifier on the
        // collider's own object.
        enemy.gameObject.AddComponent<EnemyIdentifierIdentifier>().eid = eid;
        Assert.Equal("LISTO", ZapHud(gun, status));
        // Moved to z 26, the hit is at 25.5, and the same live enemy now reads as out of range.
        enemy.transform.position = new Vector3(0f, 0f, 26f);
        Assert.Equal("FUERA DE RANGO", ZapHud(gun, status));
        // A dead enemy counts as no target.
        eid.dead = true;
        Assert.Equal("SIN OBJETIVO", ZapHud(gun, status));
        eid.dead = false;
        var wall = Add<SphereCollider>(null, "Wall");
        // Layer 8 is environment. This sphere is hit at 9.5, nearer than the enemy, and it hides
        // the target even though its EnemyIdentifierIdentifier points at the live enemy.
        wall.gameObject.layer = 8;
        wall.transform.position = new Vector3(0f, 0f, 10f);
        wall.gameObject.AddComponent<EnemyIdentifierIdentifier>().eid = eid;
        Assert.Equal("SIN OBJETIVO", ZapHud(gun, status));

        TMP_Text overlayText = Add<TextMeshProUGUI>(null, "Recharging/Text");
        // The overlay is the text's parent object. After one HUD update, the text inside it reads
        // RECARGANDO....
        Set(gun, "rechargingOverlay", overlayText.transform.parent.gameObject);
        ZapHud(gun, status);
        Assert.Equal("RECARGANDO...", overlayText.text);
    }

    [Fact]
    public void SendActivity_SendsTheSpanishPresence()
    {
        // Difficulty 3 in Level 4-2 takes diffNames[3], VIOLENT, and shows it translated. Style
        // and rank are translated too, and the large text gives the level's number and name.
        Activity sent = SendActivity("Level 4-2", 3, "STYLE: 1234", "Supreme").Value;

        Assert.Equal("ESTILO: 1234", sent.Details);
        Assert.Equal("DIFICULTAD: VIOLENTO", sent.State);
        Assert.Equal("SUPREMO", sent.Assets.SmallText);
        Assert.Equal("4-2: MALDITO SEA EL SOL", sent.Assets.LargeText);
    }

    [Fact]
    public void SendActivity_HandlesEndlessTheMainMenuAndBadInput()
    {
        // In endless the wave details are emptied and the rank Unknown is kept as it is. The large
        // text names the mode.
        Activity endless = SendActivity("endless", 0, "WAVE: 5", "Unknown").Value;
        Assert.Equal(("", "DIFICULTAD: INOFENSIVO", "Unknown", "THE CYBER GRIND"), (endless.Details, endless.State, endless.Assets.SmallText, endless.Assets.LargeText));

        // On the main menu the wave is translated, and the menu name fills both state and large
        // text. A null rank is accepted.
        Activity menu = SendActivity("Main Menu", 0, "WAVE: 5", null).Value;
        Assert.Equal(("OLEADA: 5", "MENÚ PRINCIPAL", "MENÚ PRINCIPAL"), (menu.Details, menu.State, menu.Assets.LargeText));

        // Difficulty 7, one past diffNames, sends nothing, so SentActivity stays null.
        Assert.Null(SendActivity("Level 4-2", DiffNames.Length, "STYLE: 1", "Supreme"));
    }

    [Fact]
    public void GetDiscordLevelName_FallsBackForMissingAndUnknownNames()
    {
        // A null name gives Desconocido, and an unknown name is lowered: Custom Level becomes
        // custom level.
        Assert.Equal("Desconocido", PatchDiscordActivity.LevelNames.GetDiscordLevelName(null));
        Assert.Equal("custom level", PatchDiscordActivity.LevelNames.GetDiscordLevelName("Custom Level"));
    }

    [Fact]
    public void SaveSlot_ShowsAnEmptySlotOrTheLevelAndDifficulty()
    {
        // exists false means an empty slot. Level 6 with difficulty 2 gives 1-1 and the translated
        // STANDARD.
        Assert.Equal("SLOT VACÍO", SlotState(new SaveSlotMenu.SlotData()));
        Assert.Equal("1-1: CORAZÓN DEL AMANECER (ESTÁNDAR)", SlotState(new SaveSlotMenu.SlotData { exists = true, highestLvlNumber = 6, highestDifficulty = 2 }));
    }

    [Fact]
    public void SaveSlot_MarksAnUnknownDifficultyAndLeavesItOffAtLevelZero()
    {
        // Level 666 maps to P-1, and difficulty 6 is marked unknown. At level 0 the main menu name
        // is shown with a trailing space and no difficulty.
        Assert.Equal("P-1: ESPÍRITU DE SUPERVIVIENTE (DIFICULTAD DESCONOCIDA)", SlotState(new SaveSlotMenu.SlotData { exists = true, highestLvlNumber = 666, highestDifficulty = 6 }));
        Assert.Equal("MENÚ PRINCIPAL ", SlotState(new SaveSlotMenu.SlotData { exists = true, highestLvlNumber = 0, highestDifficulty = 2 }));
    }

    [Fact]
    public void Speedometer_ShowsTheHorizontalSpeed()
    {
        (Speedometer speedometer, TMP_Text text) = NewSpeedometer(2);

        // Type 2 shows the horizontal speed: (3, 12, 4) projected on the plane whose normal is up
        // gives (3, 0, 4), whose length is 5.00.
        Call(speedometer, "FixedUpdate");

        Assert.Equal("VELOCIDAD: 5.00 hu/s", text.text);
    }

    [Fact]
    public void Speedometer_LeavesTheClassicOneToTheGameAndWaitsForTheRefresh()
    {
        (Speedometer classic, TMP_Text classicText) = NewSpeedometer(1);
        // With classicVersion set, the text is the game's own: SPEED and the full magnitude,
        // sqrt(9 + 144 + 16) = 13.
        Set(classic, "classicVersion", true);
        Call(classic, "FixedUpdate");
        Assert.Equal("SPEED: 13.00 u/s", classicText.text);

        (Speedometer hidden, TMP_Text hiddenText) = NewSpeedometer(0);
        // Type 0 writes nothing, so the text stays null.
        Call(hidden, "FixedUpdate");
        Assert.Null(hiddenText.text);

        (Speedometer vertical, TMP_Text verticalText) = NewSpeedometer(3);
        // Setting lastUpdate to 0 means no time has passed, so type 3 waits. About 0.1 s later it
        // writes the vertical speed, 12.
        Set(vertical, "lastUpdate", (TimeSince)0f);
        Call(vertical, "FixedUpdate");
        Assert.Null(verticalText.text);
        EngineLoop.Advance(0.1f);
        Call(vertical, "FixedUpdate");
        Assert.Equal("VELOCIDAD: 12.00 vu/s", verticalText.text);
    }

    [Fact]
    public void StatsDisplay_ListsTheSandboxStats()
    {
        NewScene();
        // hoursSpend 2.46 is shown with one decimal as 2.5h. The three counts come through
        // unchanged.
        Add<SteamController>(null, "Steam").sandboxStats = new SandboxStats { brushesBuilt = 14, propsSpawned = 9, enemiesSpawned = 31, hoursSpend = 2.46f };
        var display = Add<StatsDisplay>(null, "Stats");
        var text = Add<TextMeshProUGUI>(null, "Stats Text");
        Set(display, "textContent", text);

        display.UpdateDisplay();

        Assert.Equal(
            "<color=orange>14</color> - TOTAL DE CAJAS CONSTRUIDAS\n<color=orange>9</color> - TOTAL DE ACCESORIOS COLOCADOS\n" +
            "<color=orange>31</color> - TOTAL DE ENEMIGOS GENERADOS\n<color=orange>2.5h</color> - TIEMPO TOTAL EN SANDBOX\n",
            text.text);
    }

    [Fact]
    public void GetLocalizedName_TranslatesAndCachesTheBonusNames()
    {
        NewScene();
        var hud = Add<StyleHUD>(null, "Style HUD");

        // HEADSHOT stays as it is, and drillhit translates to an empty string. Both results, the
        // empty one included, are cached in idNameDict.
        Assert.Equal("HEADSHOT", hud.GetLocalizedName("ultrakill.headshot"));
        Assert.Equal("", hud.GetLocalizedName("ultrakill.drillhit"));
        // BISHOP CAPTURE comes back translated inside a green color tag.
        Assert.Equal("<color=green>ALFIL CAPTURADO</color>", hud.GetLocalizedName("BISHOP CAPTURE"));
        Assert.Equal("ELECTROCUTADO", hud.GetLocalizedName("ZAPPED"));
        var cache = (Dictionary<string, string>)Get(hud, "idNameDict");
        Assert.Equal("HEADSHOT", cache["ultrakill.headshot"]);
        Assert.Equal("", cache["ultrakill.drillhit"]);
    }

    [Fact]
    public void TranslateBonus_RewritesTheTagsAndLooksUpThePlainText()
    {
        // A null input gives an empty string. A closing tag that runs into the next word gets a
        // space, and words inside tags are translated in place, COUNTER to CONTRA. An upper-case
        // id still matches, a fully tagged ZAPPED loses its tags, and unknown text is returned as
        // given.
        Assert.Equal("", StyleBonusStrings.TranslateBonus(null));
        Assert.Equal("<color=orange>ULTRA</color> FALL", StyleBonusStrings.TranslateBonus("<color=orange>ULTRA</color>FALL"));
        Assert.Equal("<color=red>CONTRA</color> PARRY", StyleBonusStrings.TranslateBonus("<color=red>COUNTER</color>PARRY"));
        Assert.Equal("HEADSHOT", StyleBonusStrings.TranslateBonus("ULTRAKILL.HEADSHOT"));
        Assert.Equal("ELECTROCUTADO", StyleBonusStrings.TranslateBonus("<color=cyan>ZAPPED</color>"));
        Assert.Equal("<b>SOMETHING NEW</b>", StyleBonusStrings.TranslateBonus("<b>SOMETHING NEW</b>"));
    }

    /// <summary>
    /// All cheats go under one category, and only ultrakill.flight gets a key. The SandboxNavmesh
    /// carries the dirty flag, and cheatsInfo is the text that RenderCheatsInfo fills.
    /// </summary>
    private static TMP_Text RenderCheats(bool navmeshDirty, params ICheat[] cheats)
    {
        NewScene();
        Add<SandboxNavmesh>(null, "Sandbox Navmesh").isDirty = navmeshDirty;
        var manager = Add<CheatsManager>(null, "Cheats Manager");
        foreach (ICheat cheat in cheats)
            manager.RegisterCheat(cheat, "category");
        Add<CheatBinds>(null, "Cheat Binds").SetBinding("ultrakill.flight", "f");
        TMP_Text info = Add<CheatsController>(null, "Cheats Controller").cheatsInfo = Add<TextMeshProUGUI>(null, "Cheats Info");
        Call(manager, "RenderCheatsInfo");
        return info;
    }

    private static FinalRank NewFinalRank()
    {
        var rank = Add<FinalRank>(null, "Final Rank");
        rank.extraInfo = Add<TextMeshProUGUI>(null, "Extra Info");
        return rank;
    }

    /// <summary>
    /// The counter, with 7 coins, and a fresh HudMessageReceiver are built inside the load
    /// callback, so both belong to the loaded scene.
    /// </summary>
    private static CrateCounter LoadCoinScene(string sceneName)
    {
        CrateCounter counter = null;
        SceneManager.LoadScene(sceneName, () =>
        {
            counter = Add<CrateCounter>(null, "Crate Counter");
            Set(counter, "savedCoins", 7);
            Add<HudMessageReceiver>(null, "Hud Message Receiver");
        });
        return counter;
    }

    private static (Nailgun, TMP_Text) NewZapperGun()
    {
        // The camera is added before Start, so Start finds it as the CameraController singleton
        // and stores it in cc.
        Add<CameraController>(null, "Main Camera");
        var gun = Add<Nailgun>(null, "Zapper Nailgun");
        var status = Add<TextMeshProUGUI>(null, "Status");
        Set(gun, "statusText", status);
        Call(gun, "Start");
        return (gun, status);
    }

    private static string ZapHud(Nailgun gun, TMP_Text status)
    {
        Call(gun, "UpdateZapHud");
        return status.text;
    }

    /// <summary>
    /// Returns manager.SentActivity, which is null when nothing was sent.
    /// </summary>
    private static Activity? SendActivity(string sceneName, int difficulty, string details, string rank)
    {
        NewScene(sceneName);
        Add<PrefsManager>(null, "Prefs Manager").SetInt("difficulty", difficulty);
        Add<PresenceController>(null, "Presence").diffNames = DiffNames;
        var discord = Add<DiscordController>(null, "Discord Controller");
        var manager = new ActivityManager();
        Set(discord, "cachedActivity", new Activity { Details = details, Assets = new ActivityAssets { SmallText = rank } });
        Set(discord, "activityManager", manager);
        Call(discord, "SendActivity");
        return manager.SentActivity;
    }

    private static string SlotState(SaveSlotMenu.SlotData data)
    {
        NewScene();
        Add<PresenceController>(null, "Presence").diffNames = DiffNames;
        var slot = Add<SlotRowPanel>(null, "Slot");
        slot.stateLabel = Add<TextMeshProUGUI>(null, "State");
        // UpdateSlotState is private and is called by name with the panel and the data as its
        // arguments.
        Call(Add<SaveSlotMenu>(null, "Save Slot Menu"), "UpdateSlotState", slot, data);
        return slot.stateLabel.text;
    }

    private static (Speedometer, TMP_Text) NewSpeedometer(int type)
    {
        NewScene();
        // Time is moved on about 0.1 s first. A lastUpdate that was never assigned starts at time
        // 0, so it already reads as about 0.1 s old when the first FixedUpdate runs.
        EngineLoop.Advance(0.1f);
        Add<PlayerTracker>(null, "Player").playerVelocity = new Vector3(3f, 12f, 4f);
        var speedometer = Add<Speedometer>(null, "Speedometer");
        var text = Add<TextMeshProUGUI>(null, "Speed");
        Set(speedometer, "textMesh", text);
        Set(speedometer, "type", type);
        return (speedometer, text);
    }
}
