// The start: does the engine's part and no more. It sets the screen size, creates one GameObject
// with the game's ApplicationManager and runs the frame loop; standard input is the touch screen
// (`tap NAME`, `drag NAME DISTANCE`, `back`, `wait SECONDS`); the end of input, or the game quitting, ends it.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	const float FrameTime = 1f / 30f;

	static void Main()
	{
		Screen.SetResolution(1280, 720, true);
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		EngineHost.Run(1f, 1f / FrameTime);

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			switch (words[0])
			{
				case "tap":
					if (words.Length < 2 || !UIManager.Tap(words[1])) Console.WriteLine("No control to tap: " + line);
					EngineHost.Run(0.5f, 1f / FrameTime);
					break;
				case "drag":
					int space = words.Length < 2 ? -1 : words[1].LastIndexOf(' ');
					float distance;
					if (space < 0 || !float.TryParse(words[1].Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out distance)
						|| !UIManager.Drag(words[1].Substring(0, space).TrimEnd(), distance)) Console.WriteLine("No list to drag: " + line);
					EngineHost.Run(0.5f, 1f / FrameTime);
					break;
				case "back":
					Input.PressKey(KeyCode.Escape);
					EngineHost.Run(0.5f, 1f / FrameTime);
					break;
				case "wait":
					if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Console.WriteLine("No seconds to wait: " + line);
					else EngineHost.Run(seconds, 1f / FrameTime);
					break;
				default:
					Console.WriteLine("Unknown command: " + line);
					break;
			}
		}
		EngineHost.Reset();
	}
}
