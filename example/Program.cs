// The engine's part, and only that: the first scene's object with MainScript, then frames at 60 a
// second, printing each change of mode and each level loaded.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		GameObject main = new GameObject("Main");
		main.AddComponent<MainScript>();

		MainScript.Mode shown = MainScript.CurrentMode;
		Console.WriteLine("mode: " + shown);
		int levelsShown = 0;
		for (int frame = 0; frame < 3 * 60; ++frame)
		{
			Host.Frame(1f / 60f);
			if (shown != MainScript.CurrentMode)
			{
				shown = MainScript.CurrentMode;
				Console.WriteLine("mode: " + shown);
			}
			for (; levelsShown < Host.LoadedLevels.Count; ++levelsShown)
			{
				Console.WriteLine("level loaded: " + Host.LoadedLevels[levelsShown]);
			}
		}
	}
}
