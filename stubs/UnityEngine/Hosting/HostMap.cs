// Host map of the stand-in engine: points the game's server host names at local stand-ins (WWW and the HTTP stand-ins rewrite through it).
using System;
using System.Collections.Generic;

namespace UnityEngine.Hosting
{
	public static class HostMap
	{
		static Dictionary<string, string> map;

		static Dictionary<string, string> Map
		{
			get
			{
				if (map != null) return map;
				map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string env = Environment.GetEnvironmentVariable("GAME_HOSTMAP");
				if (!string.IsNullOrEmpty(env))
					foreach (string pair in env.Split(';'))
					{
						int eq = pair.IndexOf('=');
						if (eq > 0) map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
					}
				return map;
			}
		}

		public static void Add(string host, string replacementHostAndPort) { Map[host] = replacementHostAndPort; }

		public static string ResolveHost(string host)
		{
			if (host == null || !Map.TryGetValue(host, out string rep)) return host;
			int colon = rep.LastIndexOf(':');
			return colon > 0 ? rep.Substring(0, colon) : rep;
		}

		public static int ResolvePort(string host, int port)
		{
			if (host == null || !Map.TryGetValue(host, out string rep)) return port;
			int colon = rep.LastIndexOf(':');
			return colon > 0 ? int.Parse(rep.Substring(colon + 1)) : port;
		}

		public static string Rewrite(string url)
		{
			if (url == null) return null;
			int start = url.IndexOf("://", StringComparison.Ordinal);
			if (start < 0) return url;
			start += 3;
			int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
			if (end < 0) end = url.Length;
			string authority = url.Substring(start, end - start);
			int colon = authority.LastIndexOf(':');
			string host = colon >= 0 ? authority.Substring(0, colon) : authority;
			if (!Map.TryGetValue(host, out string rep)) return url;
			if (rep.IndexOf(':') < 0 && colon >= 0) rep += authority.Substring(colon);
			return url.Substring(0, start) + rep + url.Substring(end);
		}
	}
}
