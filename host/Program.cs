// The host: builds the scene, runs the engine loop and carries out typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        RankServer server = null;
        if (!args.Contains("--no-rank-server") && !args.Contains("--editor"))
        {
            server = new RankServer();
            server.Start(9999);
        }
        if (args.Contains("--editor"))
            Scene.BuildEditor();
        else
            Scene.Build();
        Engine.Step();
        Console.WriteLine("Ready. Commands: wait, press, pointer, type, scroll, network, show, where, quit");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() == "quit")
                break;
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
        }
        Engine.Quit();
        server?.Stop();
    }

    // Carries out one command and tells what it did.
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        // show and where name an object by the rest of the line, as object names may hold spaces.
        string rest = string.Join(" ", w.Skip(1));
        switch (w[0])
        {
            case "wait":
                Engine.Run(float.Parse(w[1]));
                return "waited " + w[1] + " s (game time " + Time.time.ToString("0.0") + " s)";
            case "press":
                return Press(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
            case "pointer":
                var point = new Vector2(float.Parse(w[2]), float.Parse(w[3]));
                Input.SetMouse(point, w[1] != "up");
                int calls = w.Length > 4 ? PointerInput.Send(Find(w[4]), w[1], point) : 0;
                Engine.Step();
                return "pointer " + w[1] + " at " + point + (w.Length > 4 ? " on " + w[4] + " (" + calls + " handlers)" : "");
            case "type":
                // Typed over the field's text, as a player who selects it all and types does.
                InputField field = Find(w[1]).GetComponent<InputField>();
                field.text = "";
                field.TypeText(string.Join(" ", w.Skip(2)));
                Engine.Step();
                return "typed: field reads \"" + field.text + "\"";
            case "scroll":
                Find(w[1]).GetComponent<ScrollRect>().verticalNormalizedPosition = float.Parse(w[2]);
                Engine.Step();
                return "scrolled " + w[1] + " to " + w[2];
            case "network":
                Application.internetReachability = w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                return "network " + w[1];
            case "show":
                return Show(w.Length > 1 ? Find(rest).transform : null);
            case "where":
                return rest + " is at " + Find(rest).transform.position;
        }
        return "unknown command: " + w[0];
    }

    // What a button's click does: calls a public method of one of the object's components.
    static string Press(GameObject target, string method, string arg)
    {
        foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null)
                continue;
            object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            m.Invoke(c, args);
            Engine.Step();
            return "pressed " + c.GetType().Name + "." + method + (arg == null ? "" : "(" + arg + ")");
        }
        return "no component of " + target.name + " has a public " + method;
    }

    static object Convert(string value, Type type)
    {
        return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    // An object by its path of names from a root object; a path may also start below the root.
    // A last name ending in [n] picks the n-th (from 0) of the active objects of that path, in their order on screen.
    public static GameObject Find(string path)
    {
        int index = 0, open = path.EndsWith("]") ? path.LastIndexOf('[') : -1;
        if (open > 0)
        {
            index = int.Parse(path.Substring(open + 1, path.Length - open - 2));
            path = path.Substring(0, open);
        }
        GameObject found = Engine.Objects.Where(o => Path(o) == path || Path(o).EndsWith("/" + path))
            .Where(o => open < 0 || o.activeInHierarchy).OrderBy(o => !o.activeInHierarchy).ThenBy(o => o.transform.GetSiblingIndex()).ElementAtOrDefault(index);
        return found ?? throw new ArgumentException("no object " + path);
    }

    static string Path(GameObject o)
    {
        return o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;
    }

    // The screen: the active objects as an indented tree, with each text that shows.
    public static string Show(Transform root)
    {
        var text = new System.Text.StringBuilder();
        foreach (Transform t in root != null ? new[] { root } : Engine.RootObjects.Where(o => o.activeSelf).Select(o => o.transform))
            Show(t, 0, text);
        return text.ToString().TrimEnd();
    }

    static void Show(Transform t, int depth, System.Text.StringBuilder text)
    {
        if (!t.gameObject.activeSelf)
            return;
        text.Append(' ', depth * 2).Append(t.name);
        Text label = t.GetComponent<Text>();
        TextMesh mesh = t.GetComponent<TextMesh>();
        if (label != null && label.enabled)
            text.Append(": \"").Append(label.text).Append('"');
        if (mesh != null)
            text.Append(": \"").Append(mesh.text).Append('"');
        text.AppendLine();
        foreach (Transform child in t)
            Show(child, depth + 1, text);
    }
}
