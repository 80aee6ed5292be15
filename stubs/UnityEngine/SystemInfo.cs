// Stand-in for Unity's SystemInfo: this machine's values where .NET has them, plausible constants otherwise.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
		}

		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		/// <summary>
		/// Fixed at 4096 here, whereas Unity reports the machine's memory in megabytes. The
		/// graphics values below are likewise fixed.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static string graphicsDeviceName { get { return "Stand-in Graphics"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL 2.1 [stand-in]"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int graphicsPixelFillrate { get { return 2000; } }
	}
}
