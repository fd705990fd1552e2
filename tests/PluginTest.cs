using TexturePatcher;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the loaded plugin and the engine's state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the plugin once, as BepInEx does: Plugin added to a GameObject.
/// </summary>
public abstract class PluginTest
{
    private static Plugin _plugin;

    protected PluginTest()
    {
        _plugin ??= new GameObject("BepInEx_Manager").AddComponent<Plugin>();
    }

    protected static Plugin LoadedPlugin => _plugin;

    protected static void NewScene(string name = "Level 4-2")
    {
        SceneManager.LoadScene(name, null);
    }
}
