// The start: does the engine's part. It builds the named scene in code and feeds it typed commands, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	public static void Main(string[] args)
	{
		// With no scene name, prints the usage with every name in Scenes.Names and returns before
		// any scene is built.
		if (args.Length == 0) { Console.WriteLine("usage: Example SCENE < commands.txt   (scenes: " + string.Join(", ", Scenes.Names) + ")"); return; }
		// Invariant culture makes the vectors, colours and numbers that Show prints use a dot as
		// the decimal separator on any machine, e.g. "(0.0, 1.5, 0.0)".
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// The scene is built before any command is read, so Found can reach its objects from the
		// first line on.
		Scenes.Load(args[0]);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>Runs each command line of the text.</summary>
	public static void RunAll(string commands)
	{
		// Splitting on '\n' alone leaves a '\r' at the end of Windows lines; Run trims each line,
		// which drops it.
		foreach (string line in commands.Split('\n')) Run(line);
	}

	public static void Run(string line)
	{
		// Words are split on single spaces with empty entries dropped, so blank lines and lines
		// whose first word starts with "#" do nothing.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		// rest keeps everything after the command word, inner spaces included, so "button Play
		// Again" presses "Play Again"; commands that read w[1] take a one-word name only.
		string rest = line.Trim().Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "frames": Engine.Step(int.Parse(w[1])); break;
			case "key": Input.Press(w[1]); break;
			case "release": Input.Release(w[1]); break;
			case "button": GUI.Press(rest); break;
			case "click":
				GameObject target = Found(w[1]);
				// Words after the method name are joined and typed by Value: "click Ball Hit 3"
				// sends the int 3, "click Ball Say hi there" sends "hi there"; a missing target is
				// skipped, since Found has already reported it.
				if (w.Length > 3) target?.SendMessage(w[2], Value(string.Join(" ", w.Skip(3))));
				else target?.SendMessage(w[2]);
				break;
			case "swipe": FingerGestures.RaiseSwipe(Vector2.zero, Enum.Parse<FingerGestures.SwipeDirection>(w[1], true), 1000); break;
			case "set": Set(Found(w[1]), w[2], string.Join(" ", w.Skip(3))); break;
			case "pref":
				// Every word between the command and the last word forms the key: "pref High Score
				// 120" calls SetInt("High Score", 120), while a last word that is not an int is
				// stored as a string.
				string key = string.Join(" ", w.Skip(1).SkipLast(1));
				if (int.TryParse(w[^1], out int i)) PlayerPrefs.SetInt(key, i); else PlayerPrefs.SetString(key, w[^1]);
				break;
			case "show": Show(Found(rest)); break;
			case "load":
				// A numeric argument loads by build index, anything else by the whole name in
				// rest.
				if (int.TryParse(w[1], out int level)) Application.LoadLevel(level); else Application.LoadLevel(rest);
				break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Reports a missing object and returns null; each caller treats null as "do nothing".
	/// </summary>
	static GameObject Found(string name)
	{
		GameObject g = Engine.Find(name);
		if (g == null) Engine.Out.WriteLine("no object named " + name);
		return g;
	}

	/// <summary>
	/// int is tried before float, so "3" stays an int; "2.5" becomes a float and "abc" stays a
	/// string.
	/// </summary>
	static object Value(string text) =>
		int.TryParse(text, out int i) ? i : float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : (object)text;

	/// <summary>
	/// componentField is "Type.member", e.g. "SpriteText.Text"; a public field is looked up first,
	/// and a property only when no such field exists.
	/// </summary>
	static void Set(GameObject g, string componentField, string value)
	{
		if (g == null) return;
		string[] parts = componentField.Split('.');
		Component c = g.GetComponent(parts[0]);
		FieldInfo field = c?.GetType().GetField(parts[1]);
		PropertyInfo prop = field == null ? c?.GetType().GetProperty(parts[1]) : null;
		Type type = field?.FieldType ?? prop?.PropertyType;
		if (type == null) { Engine.Out.WriteLine("no field " + componentField + " on " + g.name); return; }
		// The conversion follows the member's type: enum names ignore case, strings pass
		// unchanged, object members go through Value, and the rest use Convert.ChangeType, e.g.
		// "1.5" into a float.
		object v = type.IsEnum ? Enum.Parse(type, value, true)
			: type == typeof(string) ? value
			: type == typeof(object) ? Value(value)
			: Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		if (field != null) field.SetValue(c, v); else prop.SetValue(c, v);
	}

	static void Show(GameObject g)
	{
		if (g == null) return;
		Engine.Print("show", g.name + " at " + g.transform.position + " active " + g.activeInHierarchy);
		Renderer r = g.renderer;
		// The material is read through sharedMaterial, so showing an object does not give its
		// renderer a material of its own.
		if (r != null) Engine.Print("show", "  Renderer.material = " + r.sharedMaterial.name + " " + r.sharedMaterial.color + " " + Text(r.sharedMaterial.mainTexture) + " offset " + r.sharedMaterial.GetTextureOffset("_MainTex"));
		foreach (Component c in g.GetComponents<Component>())
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				Engine.Print("show", "  " + c.GetType().Name + "." + f.Name + " = " + Text(f.GetValue(c)));
			// Properties of the scripts and plug-ins (SpriteText.Text ...); the engine's own are left out.
			foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				if (p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType.Namespace != "UnityEngine")
					Engine.Print("show", "  " + c.GetType().Name + "." + p.Name + " = " + Text(p.GetValue(c)));
		}
	}

	/// <summary>
	/// Arrays print element by element, e.g. "[1, 2]"; an engine object that compares false, such
	/// as a destroyed one, prints "null".
	/// </summary>
	static string Text(object v) => v is Array a ? "[" + string.Join(", ", a.Cast<object>().Select(Text)) + "]" : v is UnityEngine.Object o && !o ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
}
