using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world and cleared PlayerPrefs, with the host's scenes, and with
/// the scripts' private static state as a new run has it.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Scenes.Register();
        foreach (FieldInfo field in new[] { typeof(Flipper), typeof(GenderPreferenceButton) }.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.NonPublic)).Where(field => !field.IsLiteral))
        {
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
    }

    /// <summary>
    /// Starts the game at MainMenu, as the program does, and goes on to the scene; Start has run.
    /// </summary>
    protected static void Open(string scene)
    {
        Engine.LoadFirstScene();
        if (scene != "MainMenu")
        {
            SceneManager.LoadScene(scene);
            Frame();
        }
        Frame();
    }

    protected static void Frame(Action input = null)
    {
        Engine.Frame(1f / 30f, input);
    }

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 30f); i++)
        {
            Frame();
        }
    }

    protected static GameObject Find(string name)
    {
        return Program.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static void Click(string name)
    {
        Frame(() => Get<Button>(name).OnPointerClick(new PointerEventData()));
    }

    protected static void Slide(string name, float value)
    {
        Frame(() => Get<Slider>(name).value = value);
    }

    /// <summary>
    /// Flips two cards and waits until the pair is resolved; returns the time feedback shown, if any.
    /// </summary>
    protected static string Pair(string first, string second)
    {
        Click(first);
        Wait(0.6f);
        Click(second);
        Wait(1.1f);
        string feedback = Find("TimeChange(Clone)") == null ? null : Text("TimeChange(Clone)");
        Wait(1.1f);
        return feedback;
    }

    /// <summary>
    /// Level 1 with changed GameManager settings, set before its Awake as the scene sets them.
    /// </summary>
    protected static GameManager OpenLevel(Action<GameManager> settings)
    {
        Engine.RegisterScene("Custom", () =>
        {
            Scenes.Level(1, 2);
            settings(Object.FindFirstObjectByType<GameManager>());
        });
        Open("Custom");
        Wait(0.5f);
        return Object.FindFirstObjectByType<GameManager>();
    }

    protected static string Text(string name)
    {
        return Get<TMPro.TextMeshProUGUI>(name).text;
    }
}
