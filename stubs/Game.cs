// Stand-in for the game's own classes: they hold the state that the host gives them and compute
// from it. A method whose body the plugin replaces is left empty; members marked "not the game's"
// are how the host sets that state or reads the result.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Discord;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each MonoSingleton subclass publishes itself as Instance in Awake, so a later Awake of the same
/// type replaces it, and OnDestroy clears Instance only while it still points at the object being
/// destroyed. GetCheatState searches every category, so a cheat reads as active when any registered
/// cheat with that identifier is active. CrateCounter adds its saved coins to GameProgressSaver's
/// money. StyleHUD keeps its rank between 0 and 7. Each FixedUpdate, the speedometer writes the
/// tracked player velocity's magnitude with two decimals, then sets lastUpdate to 0 so that it
/// counts from that moment.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected void Awake()
    {
        Instance = (T)this;
    }

    protected void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}

public static class SceneHelper
{
    public static string CurrentScene => SceneManager.GetActiveScene().name;
}

public interface ICheat
{
    string Identifier { get; }

    bool IsActive { get; }
}

/// <summary>
/// Not the game's: a plain cheat for the host to register.
/// </summary>
public class SimpleCheat : ICheat
{
    public SimpleCheat(string identifier, bool isActive)
    {
        Identifier = identifier;
        IsActive = isActive;
    }

    public string Identifier { get; }

    public bool IsActive { get; }
}

public class CheatsManager : MonoSingleton<CheatsManager>
{
    private Dictionary<string, List<ICheat>> allRegisteredCheats = new Dictionary<string, List<ICheat>>();

    public void RegisterCheat(ICheat cheat, string category)
    {
        if (!allRegisteredCheats.TryGetValue(category, out List<ICheat> cheats))
            allRegisteredCheats[category] = cheats = new List<ICheat>();
        cheats.Add(cheat);
    }

    public bool GetCheatState(string id)
    {
        return allRegisteredCheats.Values.SelectMany(cheats => cheats).Any(cheat => cheat.Identifier == id && cheat.IsActive);
    }

    public void RebuildMenu()
    {
    }

    private void RenderCheatsInfo()
    {
    }
}

public class SandboxNavmesh : MonoSingleton<SandboxNavmesh>
{
    public bool isDirty;
}

public class CheatBinds : MonoSingleton<CheatBinds>
{
    private readonly Dictionary<string, string> _keys = new Dictionary<string, string>();

    /// <summary>
    /// Not the game's: binds a cheat to a key.
    /// </summary>
    public void SetBinding(string cheatIdentifier, string key)
    {
        _keys[cheatIdentifier] = key;
    }

    public string ResolveCheatKey(string cheatIdentifier)
    {
        return _keys.TryGetValue(cheatIdentifier, out string key) ? key : null;
    }
}

public class CheatsController : MonoSingleton<CheatsController>
{
    public TMP_Text cheatsInfo;
}

public class GunColorTypeGetter : MonoBehaviour
{
    private TMP_Text[] templateTexts;

    private void OnEnable()
    {
    }
}

public static class GunColorController
{
    public static int[] requiredSecrets;
}

public static class GameProgressSaver
{
    private static int _secretsFound;
    private static int _money;

    public static int GetTotalSecretsFound()
    {
        return _secretsFound;
    }

    /// <summary>
    /// Not the game's: the secrets found in the save.
    /// </summary>
    public static void SetTotalSecretsFound(int count)
    {
        _secretsFound = count;
    }

    public static void AddMoney(int amount)
    {
        _money += amount;
    }

    public static int GetMoney()
    {
        return _money;
    }
}

public class FinalRank : MonoBehaviour
{
    public TMP_Text extraInfo;
    private bool noRestarts;
    private bool majorAssists;
    private bool noDamage;

    public void SetInfo(int restarts, bool damage, bool majorUsed, bool cheatsUsed)
    {
    }
}

public class CrateCounter : MonoBehaviour
{
    private int savedCoins;

    /// <summary>
    /// The game's own conversion: 100 points a coin, then the coins are spent.
    /// </summary>
    public void CoinsToPoints()
    {
        GameProgressSaver.AddMoney(savedCoins * 100);
        savedCoins = 0;
    }
}

public static class StatsManager
{
    /// <summary>
    /// Groups the digits in threes: 5000 gives "5,000".
    /// </summary>
    public static string DivideMoney(int dosh)
    {
        return dosh.ToString("N0", CultureInfo.InvariantCulture);
    }
}

public class HudMessageReceiver : MonoSingleton<HudMessageReceiver>
{
    /// <summary>
    /// Not the game's: the message the HUD shows.
    /// </summary>
    public string LastMessage { get; private set; }

    public void SendHudMessage(string newmessage, string newinput = "", string newmessage2 = "", int delay = 0, bool silent = false, bool silenceCheck = false, bool hideOnPlayerDeath = true)
    {
        LastMessage = newmessage;
    }
}

public class Nailgun : MonoBehaviour
{
    public TMP_Text ammoText;
    public Zapper zapper;
    public bool altVersion;
    private Zapper currentZapper;
    private CameraController cc;
    private TMP_Text statusText;
    private GameObject rechargingOverlay;

    private void Start()
    {
        cc = MonoSingleton<CameraController>.Instance;
    }

    private void UpdateZapHud()
    {
    }
}

public class Zapper : MonoBehaviour
{
    public float distance;
    public float maxDistance;
    public bool raycastBlocked;
}

public class CameraController : MonoSingleton<CameraController>
{
    public Vector3 GetDefaultPos()
    {
        return transform.position;
    }
}

public enum LMD
{
    EnemiesAndEnvironment
}

public static class LayerMaskDefaults
{
    /// <summary>
    /// Environment on layers 8 and 24, enemies on 10 and 11.
    /// </summary>
    public static LayerMask Get(LMD mask)
    {
        return (1 << 8) | (1 << 10) | (1 << 11) | (1 << 24);
    }
}

public class EnemyIdentifier : MonoBehaviour
{
    public bool dead;
}

public class EnemyIdentifierIdentifier : MonoBehaviour
{
    public EnemyIdentifier eid;
}

public class RankIcon
{
}

public class DiscordController : MonoSingleton<DiscordController>
{
    private Activity cachedActivity;
    private RankIcon[] rankIcons;
    private ActivityManager activityManager;

    private void SendActivity()
    {
    }
}

public class PrefsManager : MonoSingleton<PrefsManager>
{
    private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

    public int GetInt(string key, int fallback = 0)
    {
        return _ints.TryGetValue(key, out int value) ? value : fallback;
    }

    public void SetInt(string key, int content)
    {
        _ints[key] = content;
    }
}

public class PresenceController : MonoSingleton<PresenceController>
{
    public string[] diffNames;
}

public class SaveSlotMenu : MonoBehaviour
{
    public class SlotData
    {
        public bool exists;
        public int highestLvlNumber;
        public int highestDifficulty;
    }

    private void UpdateSlotState(SlotRowPanel targetPanel, SlotData data)
    {
    }
}

public class SlotRowPanel : MonoBehaviour
{
    public TMP_Text stateLabel;
}

/// <summary>
/// Seconds since the moment it was set: assigning 0 restarts it.
/// </summary>
public struct TimeSince
{
    private float _time;

    public static implicit operator float(TimeSince timeSince)
    {
        return Time.time - timeSince._time;
    }

    public static implicit operator TimeSince(float seconds)
    {
        return new TimeSince { _time = Time.time - seconds };
    }
}

public class Speedometer : MonoBehaviour
{
    private TimeSince lastUpdate;
    private bool classicVersion;
    private TextMeshProUGUI textMesh;
    private int type;

    private void FixedUpdate()
    {
        textMesh.text = string.Format(CultureInfo.InvariantCulture, "SPEED: {0:0.00} u/s", MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true).magnitude);
        lastUpdate = 0f;
    }
}

public class PlayerTracker : MonoSingleton<PlayerTracker>
{
    /// <summary>
    /// Not the game's: the player's velocity.
    /// </summary>
    public Vector3 playerVelocity;

    public Vector3 GetPlayerVelocity(bool trueVelocity = false)
    {
        return playerVelocity;
    }
}

public class SandboxStats
{
    public int brushesBuilt;
    public int propsSpawned;
    public int enemiesSpawned;
    public float hoursSpend;
}

public class SteamController : MonoSingleton<SteamController>
{
    /// <summary>
    /// Not the game's: the stats that the store would give.
    /// </summary>
    public SandboxStats sandboxStats = new SandboxStats();

    public SandboxStats GetSandboxStats()
    {
        return sandboxStats;
    }
}

public class StyleHUD : MonoSingleton<StyleHUD>
{
    public int rankIndex;
    private Dictionary<string, string> idNameDict = new Dictionary<string, string>();

    public string GetLocalizedName(string id)
    {
        return id;
    }

    public void AscendRank()
    {
        rankIndex = Mathf.Clamp(rankIndex + 1, 0, 7);
    }

    public void DescendRank()
    {
        rankIndex = Mathf.Clamp(rankIndex - 1, 0, 7);
    }
}

namespace Sandbox
{
    public class StatsDisplay : MonoBehaviour
    {
        private TMP_Text textContent;

        public void UpdateDisplay()
        {
        }
    }
}
