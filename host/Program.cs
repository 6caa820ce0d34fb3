using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: what the engine would do around the game. It creates the GameObject with the game's
/// AppController, runs frames and reads one command per line from standard input:
/// wait S · tap NAME · click PATH · press PATH · release · type PATH TEXT · key NAME · drag NAME X Z (or NAME TARGET) · screen · quit.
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
                Drag(Find(words[1]), words.Length > 3 ? null : Find(words[2]).transform, words);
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
                // As the engine closes a game: to the background first (the game flushes its events),
                // frames until the flush is answered, then the end.
                bool answered = !NetworkManager.instance || NetworkManager.instance.IsPendingEventsBatchListEmpty();
                if (!answered)
                    NetworkManager.instance.EventsReceived += (sender, e) => answered = true;
                PlayerLoop.Pause(true);
                PlayerLoop.RunUntil(() => answered, 5);
                Application.Quit();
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
    /// A finger down on the map object or UI object, held still past the long press, moved over several
    /// frames to X Z on the map or onto the map object, and lifted there. A map object stays under
    /// the finger; a UI object is left, and the map object is hit once the finger is on it.
    /// </summary>
    private static void Drag(GameObject from, Transform onto, string[] words)
    {
        Transform held = from.GetComponentInParent<Canvas>() ? null : from.transform;
        Vector3 start = held ? held.position : from.transform.position;
        Vector3 end = onto ? onto.position : new Vector3(Number(words[2]), start.y, Number(words[3]));
        Vector3 down = held ? ScreenPoint(start) : start, up = ScreenPoint(end);
        for (float t = 0f; t < 0.5f; t += PlayerLoop.frameTime)
            Press(new InputDevice.State { pressed = true, overUI = held ? null : from, hit = held, hitPoint = start, position = down });
        for (int i = 1; i <= 10; i++)
        {
            float f = i * i / 100f;
            Press(new InputDevice.State { pressed = true, hit = held ? held : i == 10 ? onto : null, hitPoint = start + (end - start) * f, position = down + (up - down) * f });
        }
        Press(new InputDevice.State { hit = held ? held : onto, hitPoint = end, position = up });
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
    /// The active objects under the root, with their texts and buttons, and the map position of
    /// those on the map, walking, sailing or flying.
    /// </summary>
    private static void Print(Transform node, int depth)
    {
        string line = new string(' ', depth * 2) + node.name;
        if (depth == 1 && !node.parent.GetComponent<Canvas>())
            line += string.Format(CultureInfo.InvariantCulture, " ({0:0.0}, {1:0.0})", node.position.x, node.position.z);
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
