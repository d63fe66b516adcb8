// The host example: loads the scene with the saved data in prefs.txt (so a second run is a second
// launch), then runs one command a line from standard input as a player's input and prints what
// the game shows. The commands are listed in README.md.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns standard input into player actions. Each line is split on spaces and dispatched by Run.
/// Whatever a command throws is printed as a message rather than ending the loop, so the lines
/// after it still run.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Called before Scene.Load, because loading wakes the scripts, and any saved values they
        // read while waking have to come from this file already.
        Engine.UsePrefsFile("prefs.txt");
        Scene.Load();
        string line;
        // The loop stops at end of input, where ReadLine returns null. It also stops once
        // Engine.quitRequested is set, which is checked before each read, so a command that quits
        // the game ends the run without another line being read.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries makes a run of spaces act as a single separator. A line of only
            // spaces therefore has no words and is skipped, like a line whose first word starts
            // with #.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            // Only real commands are echoed, not blanks or # lines, so in the transcript each
            // command's output follows its own echoed line.
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words, line);
            }
            catch (Exception e)
            {
                // Methods called through reflection in Tap arrive wrapped in
                // TargetInvocationException, so the inner message is printed instead. A missing
                // word (index out of range) or a bad number (FormatException) also ends up here,
                // and the next line still runs.
                Console.WriteLine((e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    private static void Run(string[] words, string line)
    {
        switch (words[0])
        {
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "tap":
                Tap(words);
                break;
            case "type":
                // The text is everything on the original line after the object name, so spaces
                // inside it survive. For example, "type NameField Ann Lee" sets the field to "Ann
                // Lee": the remainder " Ann Lee" is trimmed.
                Find(words[1]).GetComponent<InputField>().text = line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim();
                break;
            case "axis":
                // Both axes are set on every call. For example, "axis 0 -1" is straight down with
                // no sideways input.
                CnInputManager.SetAxis("Horizontal", Number(words[1]));
                CnInputManager.SetAxis("Vertical", Number(words[2]));
                break;
            case "key":
                // Escape is pressed whatever other words follow, and then one 1/60 s frame is run
                // after the press.
                Engine.PressKey(KeyCode.Escape);
                Engine.Frame(1f / 60f);
                break;
            case "trigger":
            case "collide":
                // The flag is true only for "collide", which sends collision messages; "trigger"
                // sends trigger messages.
                Contact(Find(words[1]), Find(words[2]), words[0] == "collide");
                break;
            case "background":
            case "foreground":
                // "background" passes true and "foreground" passes false.
                Engine.ApplicationPause(words[0] == "background");
                break;
            case "show":
                Show(words[1]);
                break;
            case "list":
                // Objects are printed in Engine.objects order. Only those active in the hierarchy
                // whose name begins with the given prefix are listed.
                for (int i = 0; i < Engine.objects.Count; i++)
                {
                    if (Engine.objects[i].activeInHierarchy && Engine.objects[i].name.StartsWith(words[1]))
                    {
                        Console.WriteLine(Describe(Engine.objects[i]));
                    }
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string word)
    {
        // Uses the invariant culture so that "0.5" parses the same under any system locale. A word
        // that is not a number throws, and Main prints the error.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static GameObject Find(string name)
    {
        // A missing name becomes an exception with a readable message for Main to print, instead
        // of a null that would fail later somewhere less clear.
        GameObject found = GameObject.Find(name);
        if (found == null)
        {
            throw new ArgumentException("no object " + name);
        }
        return found;
    }

    /// <summary>
    /// A tap on a public method of a script on the object, with its arguments, or on the object's
    /// button.
    /// </summary>
    private static void Tap(string[] words)
    {
        // With no dot, the word names an object whose Button is clicked. "Obj.Method a b" instead
        // calls Method on Obj with the two words as arguments.
        int dot = words[1].IndexOf('.');
        if (dot < 0)
        {
            Find(words[1]).GetComponent<Button>().onClick.Invoke();
            return;
        }
        string methodName = words[1].Substring(dot + 1);
        MonoBehaviour[] scripts = Find(words[1].Substring(0, dot)).GetComponents<MonoBehaviour>();
        for (int i = 0; i < scripts.Length; i++)
        {
            // Scripts are searched in component order and methods in GetMethods order. The first
            // public instance method whose name matches and whose parameter count equals the
            // number of extra words is the one called.
            MethodInfo[] methods = scripts[i].GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public);
            for (int j = 0; j < methods.Length; j++)
            {
                ParameterInfo[] parameters = methods[j].GetParameters();
                if (methods[j].Name == methodName && parameters.Length == words.Length - 2)
                {
                    object[] arguments = new object[parameters.Length];
                    for (int k = 0; k < parameters.Length; k++)
                    {
                        // Each word is converted to its parameter's type with the invariant
                        // culture, so "1.5" becomes a float. A type that Convert.ChangeType cannot
                        // produce, such as a GameObject, throws.
                        arguments[k] = Convert.ChangeType(words[k + 2], parameters[k].ParameterType, CultureInfo.InvariantCulture);
                    }
                    methods[j].Invoke(scripts[i], arguments);
                    return;
                }
            }
        }
        // Reached only when no script on the object has a method with that name and that number of
        // parameters.
        throw new ArgumentException("no method " + words[1]);
    }

    /// <summary>
    /// A contact that physics would report to both objects: only between active objects whose
    /// colliders are on.
    /// </summary>
    public static void Contact(GameObject first, GameObject second, bool collision)
    {
        Collider2D firstCollider = first.GetComponent<Collider2D>();
        Collider2D secondCollider = second.GetComponent<Collider2D>();
        // If either side fails a check, nothing is reported to either object, so a contact is
        // never one-sided.
        if (!first.activeInHierarchy || !second.activeInHierarchy || firstCollider == null || secondCollider == null || !firstCollider.enabled || !secondCollider.enabled)
        {
            Console.WriteLine("no contact: " + first.name + " and " + second.name + " are not both active with a collider on");
            return;
        }
        // Each object receives the other object's collider, the way a physics contact names the
        // other party.
        Report(first, secondCollider, collision);
        Report(second, firstCollider, collision);
    }

    /// <summary>
    /// The contact to the object and to the body (Rigidbody2D) it is part of, with the other
    /// object's collider.
    /// </summary>
    private static void Report(GameObject target, Collider2D collider, bool collision)
    {
        // The contact argument matches the parameter type of each message: a Collision2D for
        // OnCollisionEnter2D, and the bare Collider2D for OnTriggerEnter2D.
        object contact = collision ? new Collision2D(collider) : collider;
        string message = collision ? "OnCollisionEnter2D" : "OnTriggerEnter2D";
        target.SendMessage(message, contact);
        Transform body = target.transform;
        // Walks up from the target itself to the nearest object that carries a Rigidbody2D.
        while (body != null && body.GetComponent<Rigidbody2D>() == null)
        {
            body = body.parent;
        }
        // The body gets the message a second time only when it is a different object. If the
        // target has its own Rigidbody2D, or no ancestor has one, only the target is told.
        if (body != null && body != target.transform)
        {
            body.gameObject.SendMessage(message, contact);
        }
    }

    /// <summary>
    /// An object, or a chain of members after it: fields and properties of the object and its
    /// scripts, or an index into an array.
    /// </summary>
    private static void Show(string what)
    {
        // Each dot starts a step. For example, "ShooterManager.ballBack.0" finds the object, reads
        // the ballBack array from its script, then takes entry 0. Because of this, a name that
        // contains a dot cannot be shown.
        string[] parts = what.Split('.');
        object value = Find(parts[0]);
        for (int i = 1; i < parts.Length; i++)
        {
            value = Member(value, parts[i]);
        }
        // A bare object name prints only its description, with no "name = " prefix.
        Console.WriteLine(parts.Length == 1 ? Describe(value) : what + " = " + Describe(value));
    }

    private static object Member(object owner, string name)
    {
        int index;
        // A numeric part indexes into arrays and lists, since arrays implement IList. An index out
        // of range throws.
        if (owner is IList && int.TryParse(name, out index))
        {
            return ((IList)owner)[index];
        }
        // The owner is searched first, then each of a GameObject's components in order. The first
        // candidate with a field of that name wins, then the first with a property, and non-public
        // members count too.
        ArrayList candidates = new ArrayList { owner };
        if (owner is GameObject)
        {
            candidates.AddRange(((GameObject)owner).GetComponents<Component>());
        }
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (int i = 0; i < candidates.Count; i++)
        {
            Type type = candidates[i].GetType();
            FieldInfo field = type.GetField(name, flags);
            if (field != null)
            {
                return field.GetValue(candidates[i]);
            }
            PropertyInfo property = type.GetProperty(name, flags);
            if (property != null)
            {
                return property.GetValue(candidates[i]);
            }
        }
        throw new ArgumentException("no member " + name);
    }

    /// <summary>
    /// An object's name, active flag, position and the texts under it; a list item by item; any
    /// other value as it prints.
    /// </summary>
    private static string Describe(object value)
    {
        // A component is described as the object it sits on, so showing a script prints its
        // object, not its fields.
        GameObject gameObject = value is Component ? ((Component)value).gameObject : value as GameObject;
        if (gameObject != null)
        {
            Vector2 position = gameObject.transform.position;
            return gameObject.name + (gameObject.activeSelf ? " active" : " inactive") + " at " + position + Texts(gameObject.transform);
        }
        if (value == null)
        {
            return "null";
        }
        // Checked before IEnumerable, because a string is itself enumerable and would otherwise
        // print as a list of characters.
        if (value is string)
        {
            return "\"" + value + "\"";
        }
        if (value is IEnumerable)
        {
            string items = "";
            foreach (object item in (IEnumerable)value)
            {
                // Items are described recursively, so a list of objects prints each object with
                // its position and texts.
                items += (items.Length == 0 ? "" : ", ") + Describe(item);
            }
            return "[" + items + "]";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static string Texts(Transform transform)
    {
        Text text = transform.GetComponent<Text>();
        // Covers the whole subtree depth first, including inactive children, because GetChild
        // ignores the active flag.
        string texts = text == null ? "" : " " + transform.gameObject.name + " \"" + text.text + "\"";
        for (int i = 0; i < transform.childCount; i++)
        {
            texts += Texts(transform.GetChild(i));
        }
        return texts;
    }
}
