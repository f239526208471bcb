// The start: loads the menu (or the samples canvas), runs the frames and passes the user's
// commands from standard input, one a line, to the game as Unity's input and event system would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(Console.Out, args.Contains("samples"));
        string line;
        while (!session.Ended && (line = Console.ReadLine()) != null)
            session.Run(line);
        session.End();
    }
}

public sealed class Session
{
    readonly TextWriter output;

    public bool Ended { get; private set; }

    public Session(TextWriter output, bool samples = false)
    {
        this.output = output;
        Host.Reset();
        Builders.Register();
        if (samples) Host.Build(Builders.Samples);
        else Host.LoadScene(Scrpts.Scenes.MenuSceneIndex);
        Host.Frame();
    }

    /// <summary>Runs one command, then one frame.</summary>
    public void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    for (int i = 1; i < int.Parse(words[1]); i++) Host.Frame();
                    break;
                case "click":
                    Click(Find(words[1]));
                    break;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]));
                    break;
                case "key":
                    Action(words[1]).Press();
                    break;
                case "arrows":
                    Action("Arrows").Press(new Vector2(Number(words[1]), Number(words[2])));
                    break;
                case "wheel":
                    Action("Mouse Wheel").Press(new Vector2(0, Number(words[1])));
                    break;
                case "type":
                    foreach (char c in string.Join(" ", words.Skip(2))) Find(words[1]).GetComponent<TMP_InputField>().Append(c);
                    break;
                case "toggle":
                    Find(words[1]).GetComponent<Toggle>().isOn = words[2] == "on";
                    break;
                case "choose":
                    Find(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                    break;
                case "show":
                    Show(words.Length > 1 ? Find(words[1]) : null);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    output.WriteLine($"unknown command: {words[0]}");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentException or InvalidOperationException)
        {
            output.WriteLine($"cannot {line}: {e.Message}");
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
        Host.Frame();
        if (Host.QuitRequested) End();
    }

    /// <summary>Quits as the player does: every object is destroyed.</summary>
    public void End()
    {
        if (Ended) return;
        Ended = true;
        Host.Quit();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static InputAction Action(string name) => UnityEngine.Object.FindObjectsOfType<PlayerInput>().First().currentActionMap.FindAction(name);

    /// <summary>A name, then child names or indices: Grid/2/3 is the grid's row 2, cell 3.</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var objects = Host.LiveObjects().Where(g => g.name == parts[0]).OrderBy(g => g.activeInHierarchy ? 0 : 1);
        var current = objects.FirstOrDefault() ?? throw new ArgumentException($"no object named {parts[0]}");
        foreach (var part in parts.Skip(1))
        {
            var t = current.transform;
            current = (int.TryParse(part, out int i) ? t.GetChild(i)
                : Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == part)
                  ?? throw new ArgumentException($"{current.name} has no child {part}")).gameObject;
        }
        return current;
    }

    static void Click(GameObject target)
    {
        if (target.TryGetComponent(out Button button))
        {
            button.onClick.Invoke();
            return;
        }
        var data = new PointerEventData { position = target.transform.position };
        target.GetComponent<IPointerDownHandler>().OnPointerDown(data);
        Host.Frame();
        target.GetComponent<IPointerUpHandler>()?.OnPointerUp(data);
    }

    /// <summary>Pointer down on the piece in the first cell, a move onto the second, a drag, a pointer up.</summary>
    static void Drag(GameObject from, GameObject to)
    {
        var piece = from.GetComponent<ObjectUIExtension>() ?? from.transform.GetChild(0).GetComponent<ObjectUIExtension>();
        var data = new PointerEventData { position = piece.transform.position };
        Input.mousePosition = data.position;
        piece.OnPointerDown(data);
        Host.Frame();
        Input.mousePosition = data.position = to.transform.position;
        Host.Frame();
        piece.OnDrag(data);
        Host.Frame();
        piece.OnPointerUp(data);
    }

    /// <summary>Prints each active object that shows something: text, image, line, rotation.</summary>
    void Show(GameObject root)
    {
        var names = Host.LiveObjects().GroupBy(g => g.name).ToDictionary(g => g.Key, g => g.Count());
        var all = root == null ? Host.LiveObjects().Where(g => g.transform.parent is null).ToList() : new List<GameObject> { root };
        foreach (var go in all.SelectMany(Descendants).Where(g => g.activeInHierarchy))
        {
            var parts = new List<string>();
            if (go.TryGetComponent(out TMP_Text text)) parts.Add($"text \"{text.text}\" {ColorName(text.color)}");
            if (go.TryGetComponent(out Image image)) parts.Add($"image {(image.enabled ? "on" : "off")} {image.sprite?.name ?? "-"} alpha {image.color.a:0.##}");
            if (go.TryGetComponent(out SpriteRenderer sprite)) parts.Add($"sprite {sprite.sprite?.name ?? "-"}");
            if (go.TryGetComponent(out LineRenderer line) && line.positionCount > 0)
                parts.Add("line " + string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => Point(line.GetPosition(i)))));
            if (go.TryGetComponent(out TMP_InputField input)) parts.Add($"input \"{input.text}\"");
            if (go.TryGetComponent(out Toggle toggle)) parts.Add($"toggle {(toggle.isOn ? "on" : "off")}");
            if (go.TryGetComponent(out TMP_Dropdown dropdown)) parts.Add($"value {dropdown.value}");
            float z = go.transform.eulerAngles.z;
            if (Math.Abs(z) > 0.005f && Math.Abs(z - 360) > 0.005f) parts.Add($"rotation {z:0.##}");
            if (parts.Count == 0) continue;
            output.WriteLine($"{PathOf(go, names)} ({go.name}): {string.Join(", ", parts)}");
        }
    }

    static IEnumerable<GameObject> Descendants(GameObject go) =>
        new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => Descendants(go.transform.GetChild(i).gameObject)));

    static string PathOf(GameObject go, Dictionary<string, int> names)
    {
        var parts = new List<string>();
        var t = go.transform;
        while (t.parent != null && names[t.name] > 1)
        {
            parts.Insert(0, t.GetSiblingIndex().ToString());
            t = t.parent;
        }
        parts.Insert(0, t.name);
        return string.Join("/", parts);
    }

    static string Point(Vector3 p) => string.Create(CultureInfo.InvariantCulture, $"({p.x:0.##}, {p.y:0.##})");

    static string ColorName(Color c) =>
        new[] { ("white", Color.white), ("green", Color.green), ("yellow", Color.yellow), ("red", Color.red) }
            .FirstOrDefault(n => n.Item2 == c).Item1 ?? c.ToString();
}
