using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const float Frame = 1f / 30f;

		static void Main()
		{
			Run(Console.In, Console.Out);
		}

		/// Builds the first scene and runs frames in real time until Application.Quit or the end of the input. Each frame
		/// takes the next typed line as the player's input ('wait' runs frames before the next one); what the GUI draws is
		/// printed whenever it changes, and each level that loads. The log goes to standard output as it is written.
		public static void Run(TextReader input, TextWriter output)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				for (string line = input.ReadLine(); line != null; line = input.ReadLine())
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			output.WriteLine("Host: " + PlayerInput.Usage + "; the end of input quits.");
			FirstScene.Build();
			string drawn = "", level = Application.loadedLevelName;
			int waitFrames = 0;
			Stopwatch clock = Stopwatch.StartNew();
			for (long frame = 1; !Engine.QuitRequested; frame++)
			{
				if (waitFrames > 0)
					waitFrames--;
				else if (lines.TryTake(out string line))
				{
					if (!PlayerInput.Apply(line, out float wait))
						output.WriteLine("? " + line + "  (" + PlayerInput.Usage + ")");
					waitFrames = (int) Math.Round(wait / Frame);
				}
				else if (lines.IsCompleted)
					Application.Quit();

				Engine.Step(Frame);

				string now = string.Join("\n", GUIState.LastFrame.Select(d => "  " + d.ToString().Replace("\n", "\\n")));
				if (now != drawn)
				{
					drawn = now;
					output.WriteLine("GUI:" + (now == "" ? " (nothing)" : "\n" + now));
				}
				if (Application.loadedLevelName != level)
				{
					level = Application.loadedLevelName;
					output.WriteLine("Level loaded: " + level);
				}

				long ahead = (long) (frame * Frame * 1000) - clock.ElapsedMilliseconds;
				if (ahead > 0)
					Thread.Sleep((int) ahead);
			}
		}
	}
}
