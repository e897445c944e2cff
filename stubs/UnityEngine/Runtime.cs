// Stand-in for Unity's runtime services that the scripts use: Time, Input, Application, Screen,
// QualitySettings, PlayerPrefs, Debug, WWW and WaitForSeconds. The host drives them through StandIn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		internal static float now, delta, levelStart;
		public static float time { get { return now; } }
		public static float deltaTime { get { return delta; } }
		public static float timeSinceLevelLoad { get { return now - levelStart; } }
	}

	public static class Input
	{
		public static bool GetButton(string buttonName) { return StandIn.held.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return StandIn.released.Contains(buttonName); }
		public static float GetAxis(string axisName) { return StandIn.axes.TryGetValue(axisName, out float v) ? v : 0; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7 }

	public static class Application
	{
		internal static string pendingLevel;
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		/// <summary>
		/// Fixed at false here; Unity gives true when the game runs inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void Quit() { StandIn.QuitRequested = true; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		/// <summary>
		/// Fixed at 1920 by 1080 at 60 Hz here and unaffected by SetResolution; Unity reports the
		/// display's actual mode.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get
			{
				var list = new List<Resolution>();
				// A fixed list of five sizes; Unity lists the modes the display supports.
				foreach (int[] size in new[] { new[] { 800, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 }, new[] { 1366, 768 }, new[] { 1920, 1080 } })
					list.Add(new Resolution { width = size[0], height = size[1], refreshRate = 60 });
				return list.ToArray();
			}
		}
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public static class QualitySettings
	{
		internal static int level = 5;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static void SetQualityLevel(int index) { level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static float shadowDistance { get; set; }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string path;

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return values.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			if (path == null) return;
			var file = new Dictionary<string, string[]>();
			foreach (var pair in values)
				file[pair.Key] = new[] { pair.Value is int ? "int" : pair.Value is float ? "float" : "string", Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture) };
			File.WriteAllText(path, JsonSerializer.Serialize(file));
		}

		internal static void Load()
		{
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
				values[pair.Key] = pair.Value[0] == "int" ? int.Parse(pair.Value[1], inv) : pair.Value[0] == "float" ? float.Parse(pair.Value[1], inv) : (object)pair.Value[1];
		}
	}

	public static class Debug
	{
		public static void Log(object message) { StandIn.Log(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Draws nothing; Unity shows the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A real HTTP GET, through the proxy that http_proxy names when it is set; nothing is read back.
	public sealed class WWW
	{
		static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
		readonly Task request;

		public WWW(string url)
		{
			string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? "";
			HttpClient client;
			lock (clients)
				if (!clients.TryGetValue(proxy, out client))
					clients[proxy] = client = new HttpClient(proxy == "" ? new HttpClientHandler { UseProxy = false } : new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
			request = client.GetAsync(url).ContinueWith(t => t.Exception);
		}

		public bool isDone { get { return request.IsCompleted; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
