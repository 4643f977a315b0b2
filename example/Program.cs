// The host: does Unity's part for the game's scripts. It builds the scenes, loads the first, runs
// frames of 1/30 s and plays the game from commands read one a line.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each frame advances game time by 1/30 s, so a command's seconds become frames at 30 a
    /// second: "wait 2" runs 60 frames.
    /// </summary>
    private const int FramesPerSecond = 30;

    public static void Main()
    {
        // Registration comes first so the scene builders exist by the time the first scene is
        // loaded.
        Scenes.Register();
        Engine.LoadFirstScene();
        // Prompts and the command list are printed only for a console user; with redirected input
        // the output holds only what the commands and the game print.
        bool prompt = !Console.IsInputRedirected;
        if (prompt)
        {
            Console.WriteLine("Commands: look, click NAME, hover NAME, leave NAME, set NAME VALUE, hold BUTTON SECONDS, wait SECONDS, quit");
        }
        // One frame runs before the first command is read, so a first look already shows the state
        // after a frame.
        Run(1);
        while (!Engine.QuitRequested)
        {
            if (prompt)
            {
                Console.Write("> ");
            }
            string line = Console.ReadLine();
            // Text after '#' is dropped and runs of spaces are ignored: "click PlayButton  #
            // start" gives ["click", "PlayButton"]; at end of input ReadLine gives null and words
            // stays null.
            string[] words = line?.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // line is tested first, so a null words is never read; end of input ends the loop just
            // as quit does.
            if (line == null || words.FirstOrDefault() == "quit")
            {
                break;
            }
            // A blank or comment-only line gives no words and runs no frame.
            if (words.Length > 0)
            {
                Command(words);
            }
        }
        // Reached after quit, after end of input, and when a script asked to quit during a frame.
        Engine.Quit();
    }

    private static void Run(int frames, Action input = null)
    {
        // A quit asked during any frame stops the frames still left in the run.
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            // The input action goes only to the first frame, so a click happens once however many
            // frames follow.
            Engine.Frame(1f / FramesPerSecond, i == 0 ? input : null);
        }
    }

    private static void Command(string[] words)
    {
        string verb = words[0];
        string argument = words.Length > 1 ? words[1] : "";
        float number = 0f;
        // The third word is the number for set and hold, read with a dot decimal point whatever
        // the machine's culture: "set MusicSlider 0.5" gives 0.5; a missing or unreadable word
        // leaves hasNumber false.
        bool hasNumber = words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        if (verb == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Seconds are rounded to whole frames: 0.5 s gives 15 frames, while 0.01 s gives 0.3,
            // rounded to 0, so no frame runs.
            Run((int)Math.Round(seconds * FramesPerSecond));
            return;
        }
        // A hold without a valid number of seconds is not handled here and falls through to the
        // unknown-command branch, since hold is not in that list.
        if (verb == "hold" && hasNumber)
        {
            // The button is set pressed before the frames run and released after the last of them.
            Engine.Hold(argument, true);
            Run((int)Math.Round(number * FramesPerSecond));
            Engine.Hold(argument, false);
            return;
        }
        if (verb == "look")
        {
            // The state is printed before this command's frame runs, so it shows what the previous
            // frame left.
            Look();
            Run(1);
        }
        else if (!new[] { "click", "hover", "leave", "set" }.Contains(verb) || (verb == "set" && !hasNumber))
        {
            // A set without a number is reported here as well; like every other command, it still
            // advances one frame.
            Console.WriteLine($"Unknown command: {string.Join(" ", words)}");
            Run(1);
        }
        else
        {
            // The action runs inside the frame, as input does in Unity, with the number from set
            // (0 for the other verbs).
            Run(1, () => Act(verb, argument, number));
        }
    }

    /// <summary>
    /// The first object of that name active in the hierarchy, as the commands name objects.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Roots are searched in Engine.Roots order, each depth first with a parent before its
        // children, so where names repeat the first in that order wins.
        return Engine.Roots.SelectMany(Tree).FirstOrDefault(node => node.name == name && node.activeInHierarchy);
    }

    private static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject node)
    {
        // Lazily yields the node, then each child's subtree in child index order.
        return new[] { node }.Concat(Enumerable.Range(0, node.transform.childCount).SelectMany(i => Tree(node.transform.GetChild(i).gameObject)));
    }

    /// <summary>
    /// Runs in the frame, as Unity's event system sends input. A click goes to the first click
    /// handler on the object or its parents; an exception in a handler is logged, as Unity logs it.
    /// </summary>
    private static void Act(string verb, string name, float value)
    {
        GameObject target = Find(name);
        try
        {
            if (target == null)
            {
                Console.WriteLine($"No active object named '{name}'.");
            }
            else if (verb == "click")
            {
                IPointerClickHandler handler = null;
                // The walk stops at the first object with a handler or after the root: clicking
                // Level2Lock, an image inside Level2Button, ends at the button's handler if the
                // image has none.
                for (Transform node = target.transform; node != null && handler == null; node = node.parent)
                {
                    handler = node.gameObject.GetComponent<IPointerClickHandler>();
                }
                if (handler == null)
                {
                    Console.WriteLine($"{target.name} has nothing to click.");
                }
                // When no handler was found, the message is all that happens.
                handler?.OnPointerClick(new PointerEventData());
            }
            else if (verb == "hover")
            {
                // hover and leave look only at the target itself, not its parents; an object
                // without the handler is passed over silently.
                target.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData());
            }
            else if (verb == "leave")
            {
                target.GetComponent<IPointerExitHandler>()?.OnPointerExit(new PointerEventData());
            }
            else if (target.GetComponent<Slider>() is Slider slider)
            {
                // A slider is tried before a dropdown, so an object with both gets the slider.
                slider.value = value;
            }
            else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            {
                // The index is the number truncated toward zero: 1.9 sets 1 and -0.5 sets 0.
                dropdown.value = (int)value;
            }
            else
            {
                Console.WriteLine($"{target.name} has no slider or dropdown.");
            }
        }
        catch (Exception e)
        {
            // A failing handler is logged and the loop goes on with the next command.
            Debug.LogError(e);
        }
    }

    private static void Look()
    {
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().name}; fullscreen {Screen.fullScreen}; shadows {QualitySettings.shadowCascades} cascades, distance {Number(QualitySettings.shadowDistance)}");
        foreach (GameObject root in Engine.Roots)
        {
            Print(root, 0);
        }
        foreach (string text in Engine.GuiText)
        {
            Console.WriteLine("GUI: " + text.Replace("\n", " / "));
        }
    }

    private static void Print(GameObject node, int depth)
    {
        // An inactive object is skipped with its whole subtree, so the tree lists only what Find
        // can reach through activeInHierarchy.
        if (!node.activeSelf)
        {
            return;
        }
        // Two spaces of indent for each level below the root.
        Console.WriteLine(new string(' ', depth * 2) + node.name + Describe(node));
        for (int i = 0; i < node.transform.childCount; i++)
        {
            Print(node.transform.GetChild(i).gameObject, depth + 1);
        }
    }

    /// <summary>
    /// What a player sees or hears of the object.
    /// </summary>
    private static string Describe(GameObject node)
    {
        // Each component present adds its part in this fixed order, so one line can show text,
        // image, button and more.
        string text = "";
        if (node.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label)
        {
            text += $" text \"{label.text.Replace("\n", " / ")}\" {Colour(label.color)}";
        }
        if (node.GetComponent<Image>() is Image image)
        {
            text += $" sprite {image.sprite?.name ?? "none"} {Colour(image.color)}";
        }
        if (node.GetComponent<RawImage>() is RawImage raw)
        {
            Vector2 size = raw.rectTransform.sizeDelta;
            text += $" texture {raw.texture?.name ?? "none"} {Colour(raw.color)} size {Number(size.x)}x{Number(size.y)}";
        }
        if (node.GetComponent<Button>() is Button button)
        {
            text += button.interactable ? " [button]" : " [button, not interactable]";
        }
        if (node.GetComponent<Slider>() is Slider slider)
        {
            text += $" slider {Number(slider.value)}";
        }
        if (node.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
        {
            text += $" dropdown {dropdown.value}";
        }
        if (node.GetComponent<CanvasGroup>() is CanvasGroup group)
        {
            text += $" alpha {Number(group.alpha)}";
        }
        if (node.GetComponent<AudioSource>() is AudioSource audio)
        {
            text += $" audio {audio.clip?.name ?? "none"} volume {Number(audio.volume)} {(audio.isPlaying ? "playing" : "stopped")}";
            // The last one-shot clip and its volume scale appear only once one has been played.
            text += audio.lastOneShot == null ? "" : $", last played {audio.lastOneShot.name} at {Number(audio.lastOneShotScale)}";
        }
        if (node.GetComponent<Renderer>() is Renderer renderer)
        {
            // Every float on the renderer's material is listed as name and value.
            text += string.Concat(renderer.material.Floats.Select(pair => $" {pair.Key} {Number(pair.Value)}"));
        }
        Vector3 scale = node.transform.localScale;
        // Scale is shown when any axis differs from 1, but only x and y are printed.
        if (scale.x != 1f || scale.y != 1f || scale.z != 1f)
        {
            text += $" scale {Number(scale.x)},{Number(scale.y)}";
        }
        Quaternion rotation = node.transform.localRotation;
        // Shown once the rotation is more than about half a degree, as an angle about z of
        // 2·atan2(z, w) in degrees: z = w = 0.7071 gives 2·45 = 90; only z and w are read, so this
        // fits rotations about z alone.
        if (rotation.w < 0.99999f)
        {
            text += $" rotation {Number((float)(2.0 * Math.Atan2(rotation.z, rotation.w) * 180.0 / Math.PI))}";
        }
        return text;
    }

    private static string Colour(Color colour)
    {
        // Only exact white, red and green get names; any other colour, even one off by rounding,
        // prints through Color.ToString.
        return colour.r == 1f && colour.g == 1f && colour.b == 1f && colour.a == 1f ? "white"
            : colour.r == 1f && colour.g == 0f && colour.b == 0f && colour.a == 1f ? "red"
            : colour.r == 0f && colour.g == 1f && colour.b == 0f && colour.a == 1f ? "green"
            : colour.ToString();
    }

    private static string Number(float value)
    {
        // At most two decimals, trailing zeros dropped, dot decimal point: 1f gives "1", 0.5f
        // gives "0.5" and 0.126f gives "0.13".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
