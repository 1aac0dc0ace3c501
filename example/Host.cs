// The host's part: starts the menu scene and plays the scenes from typed commands, one a line,
// as a player's taps, drags and keys would.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps no state of its own: every command works on Engine's object list, the Input state and what
/// Scenes recorded for the scene last built. Commands that act over time advance play in frames of
/// FrameStep seconds.
/// </summary>
public static class Host
{
    /// <summary>The fixed length of a frame, in seconds.</summary>
    public const float FrameStep = 0.02f;

    /// <summary>
    /// The reset runs before the prefs path is set and the scenes are registered. Register has to
    /// come before LoadScene, because "menu" is a name that Register adds. Two frames are stepped
    /// after the load, before any command is read.
    /// </summary>
    public static void Start(string prefsPath)
    {
        Engine.Reset();
        PlayerPrefs.path = prefsPath;
        Scenes.Register();
        SceneManager.LoadScene("menu");
        Engine.Step(FrameStep);
        Engine.Step(FrameStep);
    }

    /// <summary>
    /// Passes FrameStep along, so that waits move in the same frame length that Drag and Key use.
    /// </summary>
    public static void Wait(float seconds) => Engine.Run(seconds, FrameStep);

    /// <summary>The first active GameObject of that name.</summary>
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>
    /// Looks at objects in Engine.Objects order and returns the component of the first active one
    /// that has a T. If none has it, the result is null.
    /// </summary>
    public static T Find<T>() where T : Component => Engine.Objects.Where(o => o.activeInHierarchy)
        .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// Problems come back as text rather than exceptions. A missing name, an inactive object and an
    /// object without a Button all give the same message. A locked button is reported and not
    /// invoked.
    /// </summary>
    public static string Click(string name)
    {
        Button button = Find(name)?.GetComponent<Button>();
        if (button == null)
            return "no active button " + name;
        if (!button.interactable)
            return name + " is not interactable";
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // As Unity's event system does, a handler's exception is logged and play goes on.
            Debug.LogException(e);
        }
        return "clicked " + name;
    }

    public static string Press(string name, bool down)
    {
        // Both conditions must hold. The name must match an active object, and Scenes.Holds must
        // have press and release handlers under that same name. For example, "down FishingButton"
        // calls the game's OnFishingButtonDown.
        if (Find(name) == null || !Scenes.Holds.TryGetValue(name, out var hold))
            return "no active hold button " + name;
        (down ? hold.down : hold.up)();
        return (down ? "pressed " : "released ") + name;
    }

    /// <summary>Mouse down at the start, moved to the end over five frames with the button held, then up.</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        Input.mousePosition = new Vector3(x1, y1, 0);
        // The button goes down one frame before any movement. A script such as FPSController then
        // sees GetMouseButtonDown at the start point and records that x before the moves begin.
        Input.SetMouseButton(0, true);
        Engine.Step(FrameStep);
        for (int i = 1; i <= 5; i++)
        {
            // Moves in five equal steps. For example, a drag from (0,0) to (100,50) passes
            // (20,10), (40,20), (60,30) and (80,40), and ends on (100,50).
            Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 5, y1 + (y2 - y1) * i / 5, 0);
            Engine.Step(FrameStep);
        }
        // The release gets its own frame, so scripts see the button up at the end point.
        Input.SetMouseButton(0, false);
        Engine.Step(FrameStep);
    }

    public static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step(FrameStep);
        // The key is held for exactly one frame. No frame is stepped after the release, so the
        // release is only seen on the next step.
        Input.SetKey(key, false);
    }

    /// <summary>Calls a public method of the first active component of that type, as a scene's event wiring would.</summary>
    public static string Call(string typeAndMethod, string argument)
    {
        string[] parts = typeAndMethod.Split('.');
        // Searches the children of root objects, in object order. The first MonoBehaviour whose
        // type name equals the part before the dot is taken.
        Component target = Engine.Objects.Where(o => o.transform.parent == null)
            .SelectMany(o => o.GetComponentsInChildren<MonoBehaviour>()).FirstOrDefault(c => c.GetType().Name == parts[0]);
        // A method is chosen by name and parameter count: none without an argument, one with an
        // argument. When overloads match, the first one found wins.
        var method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null)
            return "no active " + typeAndMethod;
        // The text argument is converted to the parameter's type with the invariant culture. For
        // example, "1.5" reads as one and a half whatever the system locale.
        object[] args = argument == null ? new object[0]
            : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(target, args);
        return "called " + typeAndMethod;
    }

    public static string Show()
    {
        var s = new StringBuilder();
        GameObject[] active = Engine.Objects.Where(o => o.activeInHierarchy).ToArray();
        s.AppendLine("scene: " + Engine.sceneName);
        s.AppendLine("gold: " + PlayerData.instance.gold);
        if (Camera.main != null)
            s.AppendLine("camera: " + Camera.main.transform.position);
        if (Find("Marker") != null)
            s.AppendLine("marker: " + Find("Marker").transform.position);
        foreach (Text text in active.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != ""))
            s.AppendLine("text " + text.name + ": " + text.text);
        foreach (Slider slider in active.Select(o => o.GetComponent<Slider>()).Where(t => t != null))
            s.AppendLine("slider " + slider.name + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        // The Unity bool check on p skips panels that were destroyed, as well as inactive ones.
        s.AppendLine("shown: " + string.Join(" ", Scenes.Panels.Where(p => p && p.activeInHierarchy).Select(p => p.name)));
        s.AppendLine("buttons: " + string.Join(" ", active.Select(o => o.GetComponent<Button>()).Where(b => b != null)
            .Select(b => b.name + (b.interactable ? "" : "(locked)"))));
        // Only active children of an object named "Zones" are read. Each zone's vertices are
        // sorted by x, so the first and last give its leftmost and rightmost colours.
        foreach (Image zone in active.Where(o => o.transform.parent && o.transform.parent.name == "Zones").Select(o => o.GetComponent<Image>()))
        {
            var vertices = zone.vertices.OrderBy(v => v.position.x).ToList();
            if (vertices.Count > 0)
                s.AppendLine("zone " + zone.name + ": left " + vertices[0].color + " right " + vertices[vertices.Count - 1].color);
        }
        return s.ToString();
    }

    /// <summary>Runs one command line and returns what it shows.</summary>
    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated or leading spaces do not shift the word
        // positions.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are parsed with the invariant culture, so decimals take a dot.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "wait":
                Wait(F(1));
                return "";
            case "click":
                return Click(w[1]);
            case "down":
            case "up":
                return Press(w[1], w[0] == "down");
            case "drag":
                Drag(F(1), F(2), F(3), F(4));
                return "";
            case "key":
                // Key names are matched without regard to case, so "space" and "Space" both work.
                Key(Enum.Parse<KeyCode>(w[1], true));
                return "";
            case "call":
                return Call(w[1], w.Length > 2 ? w[2] : null);
            case "show":
                return Show();
            // A blank line does nothing and prints nothing.
            case "":
                return "";
            default:
                return "commands: wait S, click NAME, down NAME, up NAME, drag X1 Y1 X2 Y2, key K, call TYPE.METHOD [ARG], show, quit";
        }
    }
}
