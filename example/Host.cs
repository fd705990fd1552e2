// The host's tools, shared by the example and the tests: building a scene's objects, and reaching
// the game's private members as Unity does for its messages and serialized fields.
using System.Reflection;
using TMPro;
using UnityEngine;

internal static class Host
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private static readonly string[] HudTitles = { "Health", "Stamina", "Weapon", "Arm", "RailcannonMeter (1)", "Speedometer" };
    private static readonly string[] HudTitlesAlt = { "Health (1)", "Stamina (1)", "Weapon (1)", "Arm (1)", "RailcannonMeter (2)", "Speedometer" };

    /// <summary>
    /// A Canvas root with both HUD variants; gives their titles, which read the English names.
    /// </summary>
    public static TMP_Text[] AddHud()
    {
        GameObject canvas = new GameObject("Canvas");
        return HudTitles.Select(title => ("AltHud", title)).Concat(HudTitlesAlt.Select(title => ("AltHud (2)", title)))
            .Select(entry =>
            {
                TMP_Text text = Add<TextMeshProUGUI>(canvas, $"Crosshair Filler/{entry.Item1}/Filler/{entry.Item2}/Title");
                text.text = entry.Item2;
                return text;
            })
            .ToArray();
    }

    /// <summary>
    /// Creates the path of objects below parent (or a new root) and adds the component to the last.
    /// </summary>
    public static T Add<T>(GameObject parent, string path) where T : Component
    {
        Transform current = parent?.transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = current?.Find(name);
            if (next == null)
            {
                next = new GameObject(name).transform;
                next.parent = current;
            }
            current = next;
        }
        return current.gameObject.AddComponent<T>();
    }

    public static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, Members).Invoke(target, args);
    }

    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, Members).SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return target.GetType().GetField(field, Members).GetValue(target);
    }
}
