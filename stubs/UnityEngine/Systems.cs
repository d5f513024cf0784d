// Stand-in for the Unity engine's static services: Time, Input (keys held by the host), Screen, PlayerPrefs
// (in memory), Debug, GUI/GUILayout (drawn text printed when it changes), Application, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get; private set; }
		public static float deltaTime => Engine.FrameTime * timeScale;
		public static float unscaledDeltaTime => Engine.FrameTime;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; private set; }
		internal static void Reset() { time = 0; realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
		internal static void Advance() { frameCount++; time += deltaTime; realtimeSinceStartup += Engine.FrameTime; }
	}

	/// <summary>
	/// Only these two keys are defined, while Unity's KeyCode names every key. Other keys can be
	/// reached only through the string overloads.
	/// </summary>
	public enum KeyCode { None, Escape }

	public sealed class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
		static string Name(KeyCode key) => key.ToString().ToLower();

		/// <summary>The host holds a key down; GetKeyDown is true on the next frame.</summary>
		public static void Press(string name) { if (held.Add(name)) down.Add(name); }
		/// <summary>The host lets a key go; GetKeyUp is true on the next frame.</summary>
		public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }
	}

	public sealed class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		/// <summary>
		/// The fullscreen flag is ignored, while Unity also switches the window mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public sealed class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are lost when the process ends, while Unity saves
		/// PlayerPrefs to disk.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void DeleteKey(string key) => values.Remove(key);
		public static void DeleteAll() => values.Clear();
	}

	public sealed class Debug
	{
		public static void Log(object message) => Engine.Out.WriteLine(message);
		public static void LogError(object message) => Engine.Out.WriteLine("ERROR: " + message);
	}

	public enum TextAnchor { LowerRight }
	public class GUIStyle { public TextAnchor alignment; }
	public sealed class GUILayoutOption { }

	public class GUI
	{
		static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
		static readonly HashSet<string> pressed = new HashSet<string>(), pressing = new HashSet<string>();
		static string owner;
		static int index;

		/// <summary>The host presses the OnGUI button with this label; GUI.Button returns true for it on the next frame.</summary>
		public static void Press(string label) => pressed.Add(label);
		internal static void Reset() { shown.Clear(); pressed.Clear(); pressing.Clear(); }
		internal static void Begin(Component c) { owner = c.GetType().Name + "#" + c.GetInstanceID(); index = 0; }
		internal static void Frame(Action draw)
		{
			pressing.Clear(); pressing.UnionWith(pressed); pressed.Clear();
			draw();
			pressing.Clear();
		}

		// Prints what a control draws when it differs from what that control drew the frame before.
		internal static void Draw(string kind, string text)
		{
			string key = owner + ":" + index++ + kind;
			if (shown.TryGetValue(key, out string last) && last == text) return;
			shown[key] = text;
			Engine.Print("gui", kind + " \"" + text + "\"");
		}

		/// <summary>
		/// The position is ignored and a button is matched only by its label. So two buttons with
		/// the same text return true together in the frame after that label is pressed.
		/// </summary>
		public static bool Button(Rect position, string text) { Draw("Button", text); return pressing.Contains(text); }
		public static void Label(Rect position, string text) => Draw("Label", text);
		public static void Box(Rect position, string text) => Draw("Box", text);
		/// <summary>
		/// The text always comes back unchanged because no typing reaches it. In Unity, the user's
		/// edits are returned.
		/// </summary>
		public static string TextArea(Rect position, string text) { Draw("TextArea", text); return text; }
		public static void DrawTexture(Rect position, Texture image) => Draw("Texture", (image == null ? "none" : image.name) + " " + position.width.ToString("0.#") + "x" + position.height.ToString("0.#"));
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Draw("Label", text);
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

	public sealed class Application
	{
		public static RuntimePlatform platform => Engine.Platform;
		public static void LoadLevel(int index) => Engine.LoadLevel(index.ToString(), false);
		public static void LoadLevel(string name) => Engine.LoadLevel(name, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.LoadLevel(levelName, true);
		public static void OpenURL(string url) => Engine.Print("url", url);
		public static void Quit() { Engine.Print("app", "quit"); Engine.QuitRequested = true; }
	}

	public sealed class Resources
	{
		/// <summary>
		/// This finishes at once and unloads nothing, while Unity frees unused assets over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public sealed class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
	}

	public sealed class AudioListener
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public enum DeviceType { Desktop }

	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
		public static string deviceModel => Environment.MachineName;
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => DeviceType.Desktop;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		/// <summary>
		/// This is fixed at 0 here, while Unity reports the graphics memory in megabytes.
		/// </summary>
		public static int graphicsMemorySize => 0;
		public static string processorType => Environment.ProcessorCount + " cores";
	}
}
