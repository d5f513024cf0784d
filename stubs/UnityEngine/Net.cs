// Stand-in for the Unity engine's WWW (a real HTTP GET), Ping (a real ping) and AssetBundle (a placeholder).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;

		public WWW(string url)
		{
			request = client.GetStringAsync(url);
		}

		public bool isDone => request.IsCompleted;
		public string text => isDone && request.Status == TaskStatus.RanToCompletion ? request.Result : "";
		public string error => !isDone || request.Status == TaskStatus.RanToCompletion ? null : request.Exception?.InnerException?.Message ?? "request failed";
		public AssetBundle assetBundle => error == null && isDone ? new AssetBundle() : null;
		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which keeps the download in
		/// its cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// This is always empty, while Unity returns the bundle's assets.
		/// </summary>
		public Object[] LoadAll() => new Object[0];
	}

	public sealed class Ping
	{
		readonly Task<System.Net.NetworkInformation.PingReply> reply;
		public Ping(string address)
		{
			reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 2000);
		}
		public bool isDone => reply.IsCompleted;
		public int time => isDone && reply.Status == TaskStatus.RanToCompletion && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)reply.Result.RoundtripTime : -1;
	}
}
