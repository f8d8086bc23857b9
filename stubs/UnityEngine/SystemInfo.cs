// Stand-in for the game engine's SystemInfo (UnityEngine): CPU and memory from this machine, a plain null graphics device.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }

	public static class SystemInfo
	{
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		/// <summary>
		/// These graphics values and format checks are fixed here; Unity reports the actual
		/// device's.
		/// </summary>
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVersion { get { return "1.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsShadows { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
