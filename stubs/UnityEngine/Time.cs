// Stand-in for the game engine's Time (UnityEngine): advanced by the frame loop by the step the Host or a test gives.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta;
		static bool inFixedStep;
		static readonly Stopwatch clock = Stopwatch.StartNew();

		public static float time { get; private set; }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float) clock.Elapsed.TotalSeconds; } }

		/// Inside FixedUpdate the frame's delta is the fixed step, as the engine gives it.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		internal static void BeginFrame(float seconds)
		{
			frameDelta = seconds * timeScale;
			time += frameDelta;
			frameCount++;
		}

		internal static void BeginFixedStep() { inFixedStep = true; fixedTime += fixedDeltaTime; }
		internal static void EndFixedStep() { inFixedStep = false; }

		internal static void Reset()
		{
			time = fixedTime = frameDelta = 0;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}
	}
}
