/*
 * Runs the game's scripts from standard input. Main applies the optional product name and
 * identifier, builds the scene with GameScene.Build, and hands each input line to Execute,
 * printing either its reply or the exception's message with the help text. Execute handles the
 * words wait, show, prefs, set and restart itself. Any other line is read as an object path and a
 * method name, which Send calls by reflection on the object's scripts before EngineHost advances
 * one frame. Find resolves slash paths from EngineHost.Roots, Convert turns words into arguments,
 * and Format turns results back into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for the scripts. Builds the scene, runs the engine loop and
/// takes one command a line from standard input. Arguments: [productName] [identifier].
/// </summary>
public static class Example
{
    public const string Help = "commands: <object path> <Method> [args], wait <seconds>, show <object path>, prefs, set <key> <value>, restart";

    static void Main(string[] args)
    {
        if (args.Length > 0)
            Application.productName = args[0];
        if (args.Length > 1)
            Application.identifier = args[1];
        GameScene.Build();
        Console.WriteLine(Help);
        // The loop ends only when ReadLine returns null at the end of input.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Console.WriteLine(Execute(line));
            }
            catch (Exception e)
            {
                // A command missing a word, such as "wait" alone, fails here on the index and is
                // reported, and the loop goes on reading.
                Console.WriteLine("? " + e.Message + " (" + Help + ")");
            }
        }
    }

    public static string Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces make no blank words and a blank line
        // returns an empty reply.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "wait":
                EngineHost.Run(float.Parse(words[1]));
                // "0.##" prints at most two decimals: 2.5 prints as "2.5" and 3 as "3".
                return "time " + Time.time.ToString("0.##") + ", scene " + SceneManager.GetActiveScene().name;
            case "show":
                return Show(Find(words[1]));
            case "prefs":
                return string.Join("\n", EngineHost.Prefs.Select(p => p.Key + " = " + p.Value));
            case "set":
                // The value is saved with the first type that parses, int before float: "3" is
                // saved as an int, "3.5" as a float and "red" as a string.
                if (int.TryParse(words[2], out int i))
                    PlayerPrefs.SetInt(words[1], i);
                else if (float.TryParse(words[2], out float f))
                    PlayerPrefs.SetFloat(words[1], f);
                else
                    PlayerPrefs.SetString(words[1], words[2]);
                return words[1] + " = " + words[2];
            case "restart":
                GameScene.Build();
                return "restarted";
        }
        // Any single word that is not a built-in command gets the help text.
        if (words.Length < 2)
            return Help;
        return Send(Find(words[0]), words[1], words.Skip(2).ToArray());
    }

    /// <summary>
    /// Runs the method on each script of the object that has it, as a tap, a button or an animation
    /// event would, then lets one frame pass.
    /// </summary>
    static string Send(GameObject target, string method, string[] args)
    {
        if (!target.activeInHierarchy)
            return target.name + " is inactive";
        var results = new List<string>();
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            // Takes the first method with that name whose required parameters are no more than the
            // words given and whose total parameters are at least that many. For example, M(int a,
            // int b = 0) accepts one or two words.
            MethodInfo m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= x.GetParameters().Length);
            if (m == null)
                continue;
            // Parameters beyond the given words take their declared defaults. A conversion error
            // is thrown here, outside the try, and so reaches Main.
            object[] values = m.GetParameters().Select((p, n) => n < args.Length ? Convert(args[n], p.ParameterType) : p.DefaultValue).ToArray();
            try
            {
                object result = m.Invoke(script, values);
                results.Add(script.GetType().Name + "." + method + (m.ReturnType == typeof(void) ? "" : " = " + Format(result)));
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method arrives wrapped in
                // TargetInvocationException. Its inner message is reported, and the remaining
                // scripts are still called.
                results.Add(script.GetType().Name + "." + method + " failed: " + e.InnerException.Message);
            }
        }
        // The frame runs even when no script had the method.
        EngineHost.Frame();
        return results.Count > 0 ? string.Join("\n", results) : "no script of " + target.name + " has " + method;
    }

    /// <summary>
    /// A number, true or false, "x,y,z", a word, or an object's path for a GameObject, Transform or
    /// component.
    /// </summary>
    static object Convert(string word, Type type)
    {
        // Checks run in order, and any type not matched by name is treated as an object path.
        if (type == typeof(int))
            return int.Parse(word);
        if (type == typeof(float))
            return float.Parse(word);
        if (type == typeof(bool))
            return bool.Parse(word);
        if (type == typeof(string))
            return word;
        if (type.IsEnum)
            return Enum.Parse(type, word);
        if (type == typeof(Vector3))
        {
            // "1,2,3" gives (1, 2, 3). Fewer than three numbers throws on the index.
            float[] xyz = word.Split(',').Select(float.Parse).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        GameObject go = Find(word);
        if (type == typeof(GameObject))
            return go;
        // The first component of the found object that fits the type is taken. First throws when
        // none fits.
        return go.GetComponents<Component>().First(type.IsInstanceOfType);
    }

    /// <summary>
    /// The object at a path from a root, inactive ones too.
    /// </summary>
    public static GameObject Find(string path)
    {
        // The first segment names a root, and the remainder is searched below it with
        // Transform.Find. For "UIRoot/FurnitureUI/Window", roots named "UIRoot" are tried in turn
        // with "FurnitureUI/Window".
        string first = path.Split('/')[0];
        foreach (GameObject root in EngineHost.Roots.Where(r => r.name == first))
        {
            Transform t = first == path ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
            // Transform converts to false when Find returned null, so the next root with the same
            // name is tried.
            if (t)
                return t.gameObject;
        }
        throw new ArgumentException("no object " + path);
    }

    static string Show(GameObject go)
    {
        // activeInHierarchy is false for a self-active object under an inactive parent, which is
        // the middle case.
        var lines = new List<string> { go.name + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "active, under an inactive parent" : "inactive") };
        var children = Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild);
        lines.Add("children: " + string.Join(", ", children.Select(t => t.name + (t.gameObject.activeSelf ? "" : " (inactive)"))));
        foreach (Component c in go.GetComponents<Component>())
        {
            lines.Add("[" + c.GetType().Name + "]");
            // Covers public instance fields and public properties without index parameters.
            var members = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Cast<MemberInfo>().Concat(c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0));
            // Members declared on Component or UnityEngine.Object are skipped, so only the
            // script's own members are listed.
            foreach (MemberInfo m in members.Where(m => m.DeclaringType != typeof(Component) && m.DeclaringType != typeof(UnityEngine.Object)))
            {
                object value;
                try
                {
                    value = m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c);
                }
                catch (TargetInvocationException e)
                {
                    // A getter that throws shows its exception message as the value.
                    value = e.InnerException.Message;
                }
                lines.Add("  " + m.Name + " = " + Format(value));
            }
        }
        return string.Join("\n", lines);
    }

    static string Format(object value)
    {
        // A destroyed Unity object compares false, so it prints as "null" too.
        if (value == null || value is UnityEngine.Object o && !o)
            return "null";
        // A string is excluded because it enumerates its characters. Other sequences are formatted
        // element by element: int[] { 1, 2 } prints "[1, 2]".
        if (value is IEnumerable list && !(value is string))
            return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        return value.ToString();
    }
}
