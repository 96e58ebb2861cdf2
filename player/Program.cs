// The player: does the engine's part. It registers the scenes, loads Init, runs frames and reads
// typed commands (see README).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Backtory.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads commands one per line and applies each to the running game. Every command is echoed, and a
/// failure is printed instead of ending the run when Execute catches its exception type.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Boot();
        Run(Console.In);
    }

    /// <summary>
    /// Scenes.Register must come first so that Init, the name given to LoadScene, is one of the
    /// registered scenes. One Engine.Step follows the load before any command is read.
    /// </summary>
    public static void Boot()
    {
        Scenes.Register();
        BacktoryServer.LinkEvent("ScoreSubmit", "SCORE_LEADERBOARD_ID");
        BacktoryServer.LinkEvent("TimeScoreSubmit", "TIME_LEADERBOARD_ID");
        UnityEngine.SceneManagement.SceneManager.LoadScene("Init");
        Engine.Step();
    }

    /// <summary>
    /// Stops at the first of three things: QuitRequested is set, input ends, or a line trims to
    /// quit. QuitRequested is tested before reading, so no further line is consumed once it is set.
    /// Blank lines are skipped without an echo.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) Execute(line.Trim());
        }
    }

    /// <summary>
    /// Splitting drops empty pieces, so "frames   3" gives frames and 3, and rest holds just 3.
    /// With an empty string words is empty, and words[0] throws IndexOutOfRangeException, which is
    /// printed like a bad argument. Any exception type outside the four listed leaves Execute.
    /// </summary>
    public static void Execute(string line)
    {
        Console.WriteLine("> " + line);
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] rest = words.Skip(1).ToArray();
        try
        {
            Command(words[0], rest);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is InvalidCastException)
        {
            Console.WriteLine("cannot carry out: " + line + " (" + e.Message + ")");
        }
    }

    /// <summary>
    /// A missing argument makes rest[0] throw. tap and key each add one Engine.Step, while click,
    /// type, hit and show call none.
    /// </summary>
    static void Command(string name, string[] rest)
    {
        switch (name)
        {
            case "frames":
                // Runs one Step per count and stops early once QuitRequested is set. Zero or a
                // negative number runs none.
                for (int i = int.Parse(rest[0]); i > 0 && !Engine.QuitRequested; i--) Engine.Step();
                break;
            case "tap":
                Engine.Tap();
                Engine.Step();
                break;
            case "key":
                // The key name matches case-insensitively. An unknown name makes Enum.Parse throw
                // ArgumentException.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest[0], true));
                Engine.Step();
                break;
            case "click":
                Click(rest);
                break;
            case "type":
                Type(rest);
                break;
            case "hit":
                Hit(rest);
                break;
            case "show":
                // With no words, every live object without a parent is printed with its subtree.
                // When Find fails, it prints its own message and returns null, and Show then
                // prints nothing.
                foreach (var go in rest.Length == 0 ? Engine.Live().Where(g => g.transform.parent == null).ToArray() : new[] { Find(rest, out _) })
                {
                    Show(go, "");
                }
                break;
            default:
                Console.WriteLine("unknown command: " + name);
                break;
        }
    }

    /// <summary>
    /// The object named by the longest leading words (names joined by '/'); the words left over are
    /// handed back.
    /// </summary>
    public static GameObject Find(string[] words, out string[] left)
    {
        // Tries the longest run of words first and drops one word at a time, so names may hold
        // spaces. For Main, Camera, x it first tries "Main Camera x", then "Main Camera" matches
        // and left is [x].
        for (int n = words.Length; n > 0; n--)
        {
            string[] names = string.Join(" ", words.Take(n)).Split('/');
            // The first segment may match any live object, not only a root. Each object of that
            // name is tried until one has the whole path below it.
            foreach (var root in Engine.Live().Where(g => g.name == names[0]))
            {
                Transform t = root.transform;
                for (int i = 1; i < names.Length && t != null; i++)
                {
                    t = Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.gameObject.name == names[i]);
                }
                if (t != null)
                {
                    left = words.Skip(n).ToArray();
                    return t.gameObject;
                }
            }
        }
        // left is null here, so callers test the returned object before reading left.
        left = null;
        Console.WriteLine("no such object: " + string.Join(" ", words));
        return null;
    }

    static void Click(string[] words)
    {
        GameObject go = Find(words, out string[] left);
        if (go == null) return;
        if (left.Length == 0)
        {
            Console.WriteLine("no method given");
            return;
        }
        // SetActive is handled before the active check so that an inactive object can be switched
        // back on. With no second word it means true.
        if (left[0] == "SetActive")
        {
            go.SetActive(left.Length < 2 || bool.Parse(left[1]));
            return;
        }
        if (!go.activeInHierarchy)
        {
            Console.WriteLine("not active: " + go.name);
            return;
        }
        // A toggle flips, then its handler runs: the method is looked for on the object, then on its parents.
        // Only what a button could call: public instance methods that the game's scripts declare, no
        // accessors, statics or engine members.
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = !toggle.isOn;
        // Walks from the object up to the root. The first component, in GetComponents order, that
        // has a matching method ends the search.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                // The parameter count is 0 when nothing follows the method name and 1 otherwise.
                // left [Yes] needs 0 parameters, and left [M, 3, 4] needs 1, with the 4 ignored.
                // Among overloads the first match is taken.
                MethodInfo method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == left[0]
                    && !m.IsSpecialName && m.DeclaringType.Assembly == typeof(GameManager).Assembly && m.GetParameters().Length == Math.Min(1, left.Length - 1));
                if (method == null) continue;
                // A method without parameters never reads left[1]. Otherwise a value that does not
                // convert throws FormatException or InvalidCastException, and Execute prints it.
                object[] args = method.GetParameters().Select(p => Convert.ChangeType(left[1], p.ParameterType)).ToArray();
                try
                {
                    method.Invoke(c, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log("Exception: " + e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("no method " + left[0] + " on " + go.name);
    }

    static void Type(string[] words)
    {
        GameObject go = Find(words, out string[] left);
        InputField field = go == null ? null : go.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine("no input field");
            return;
        }
        // The remaining words are joined with single spaces and replace the field's text. No words
        // leave it empty, and the field need not be active.
        field.text = string.Join(" ", left);
    }

    static void Hit(string[] words)
    {
        string kind = "enter";
        // A trailing enter, stay or exit counts as the kind only after another word. "hit Floor
        // stay" sends a stay to Floor, while a lone "exit" is looked up as an object.
        if (words.Length > 1 && new[] { "enter", "stay", "exit" }.Contains(words[words.Length - 1]))
        {
            kind = words[words.Length - 1];
            words = words.Take(words.Length - 1).ToArray();
        }
        GameObject go = Find(words, out _);
        if (go == null) return;
        Collider2D collider = go.GetComponents<Component>().OfType<Collider2D>().FirstOrDefault(c => c.enabled);
        if (collider == null || !go.activeInHierarchy)
        {
            Console.WriteLine("no enabled collider on " + go.name);
            return;
        }
        var ball = UnityEngine.Object.FindObjectOfType<BasketBall>();
        Collider2D ballCollider = ball == null ? null : ball.GetComponent<Collider2D>();
        // A trigger with kind stay gets OnTriggerStay2D with the ball's collider. A solid collider
        // with kind exit gets OnCollisionExit2D and a Collision2D holding that collider, which is
        // null when no ball exists.
        string message = kind == "enter" ? "Enter2D" : kind == "stay" ? "Stay2D" : "Exit2D";
        if (collider.isTrigger)
        {
            go.SendMessage("OnTrigger" + message, ballCollider);
        }
        else
        {
            go.SendMessage("OnCollision" + message, new Collision2D { collider = ballCollider });
        }
    }

    static void Show(GameObject go, string indent)
    {
        if (go == null || !go.activeInHierarchy) return;
        string info = "";
        // An Image may add both sprite and fill. Fill appears only below 1 and with two decimals,
        // so 0.5 prints fill=0.50. A CanvasGroup with alpha below 1 prints hidden.
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Text text) info += " text=\"" + text.text + "\"";
            if (c is Image image && image.sprite != null) info += " sprite=" + image.sprite.name;
            if (c is Image filled && filled.fillAmount < 1) info += " fill=" + filled.fillAmount.ToString("0.00");
            if (c is SpriteRenderer renderer && renderer.sprite != null) info += " sprite=" + renderer.sprite.name;
            if (c is Toggle toggle) info += " on=" + toggle.isOn;
            if (c is InputField field) info += " input=\"" + field.text + "\"";
            if (c is AudioSource source) info += " volume=" + source.volume;
            if (c is CanvasGroup group && group.alpha < 1) info += " hidden";
        }
        Console.WriteLine(indent + go.name + info);
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ");
    }
}
