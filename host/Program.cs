using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: what the engine would do around the game. It creates the GameObject with the game's
/// AppController, runs frames and reads one command per line from standard input:
/// wait S · tap NAME · click PATH · press PATH · release · type PATH TEXT · key NAME · drag NAME X Z · screen · quit.
/// Arguments: the server's URL and the broker's port, when not those of the settings file.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Start(args);
        PlayerLoop.Step(PlayerLoop.frameTime);

        string line;
        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                if (!Run(words))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }

    private static void Start(string[] args)
    {
        AppController app = new GameObject("AppController").AddComponent<AppController>();
        if (args.Length > 0)
            app.appConfig.serverURL = args[0].EndsWith("/") ? args[0] : args[0] + "/";
        if (args.Length > 1)
            app.appConfig.brokerPort = int.Parse(args[1]);
    }

    private static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                PlayerLoop.RunUntil(() => false, Number(words[1]));
                break;
            case "tap":
                Tap(Find(words[1]).transform, Find(words[1]).transform.position);
                break;
            case "drag":
                Transform dragged = Find(words[1]).transform;
                Press(new InputDevice.State { pressed = true, hit = dragged, hitPoint = dragged.position, position = ScreenPoint(dragged.position) });
                Vector3 target = new Vector3(Number(words[2]), dragged.position.y, Number(words[3]));
                Press(new InputDevice.State { pressed = true, hit = dragged, hitPoint = target, position = ScreenPoint(target) });
                Press(new InputDevice.State { hit = dragged, hitPoint = target, position = ScreenPoint(target) });
                break;
            case "click":
                GameObject button = Find(words[1]);
                Press(new InputDevice.State { pressed = true, overUI = button });
                Press(new InputDevice.State { overUI = button });
                break;
            case "press":
                GameObject pressed = Find(words[1]);
                Press(new InputDevice.State { pressed = true, overUI = pressed, position = pressed.transform.position });
                break;
            case "release":
                Press(new InputDevice.State());
                break;
            case "type":
                InputField field = Find(words[1]).GetComponent<InputField>();
                field.text = string.Join(" ", words.Skip(2));
                field.onEndEdit.Invoke(field.text);
                break;
            case "key":
                Press(new InputDevice.State { key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]) });
                Press(new InputDevice.State());
                break;
            case "screen":
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
                    Print(root, 0);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    private static void Tap(Transform target, Vector3 point)
    {
        Press(new InputDevice.State { pressed = true, hit = target, hitPoint = point, position = ScreenPoint(point) });
        Press(new InputDevice.State { hit = target, hitPoint = point, position = ScreenPoint(point) });
    }

    /// <summary>
    /// One frame with the device in that state.
    /// </summary>
    private static void Press(InputDevice.State state)
    {
        InputDevice.Enqueue(state);
        PlayerLoop.Step(PlayerLoop.frameTime);
    }

    private static Vector3 ScreenPoint(Vector3 world)
    {
        return Camera.main ? Camera.main.WorldToScreenPoint(world) : world;
    }

    private static GameObject Find(string path)
    {
        GameObject found = GameObject.Find(path);
        if (!found)
            throw new Exception("no object " + path);
        return found;
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The active objects under the root, with their texts and buttons.
    /// </summary>
    private static void Print(Transform node, int depth)
    {
        string line = new string(' ', depth * 2) + node.name;
        Text text = node.GetComponent<Text>();
        if (text && !string.IsNullOrEmpty(text.text))
            line += " \"" + text.text + "\"";
        Button button = node.GetComponent<Button>();
        if (button)
            line += button.interactable ? " [button]" : " [button, off]";
        Console.WriteLine(line);
        foreach (Transform child in node)
        {
            if (child.gameObject.activeSelf)
                Print(child, depth + 1);
        }
    }
}
