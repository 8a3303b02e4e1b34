// The start: loads the intro scene, which fades and loads the game scene, and plays them with the
// keys read from FILE or standard input, one line "FRAMES [KEY ...]" at a time.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		string file = null;
		// Each "--level N" pair is used up whole. Any other argument is taken as the input file,
		// and a later one replaces an earlier one.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--level" && i + 1 < args.Length && int.TryParse(args[i + 1], out Scenes.startLevel))
			{
				i++;
			}
			else
			{
				file = args[i];
			}
		}
		TextReader input = file == null ? Console.In : File.OpenText(file);
		Scenes.Register();
		// Index 0 is the intro builder that Scenes.Register put first. Begin also sets the frame
		// count to 0 and reseeds Random, so the same input replays the same run.
		Engine.Begin(0);
		int lineNumber = 0;
		for (string line = input.ReadLine(); line != null; line = input.ReadLine())
		{
			lineNumber++;
			// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
			// gaps left by runs of spaces.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			HashSet<KeyCode> keys = new HashSet<KeyCode>();
			bool readable = int.TryParse(words[0], out int frames) && frames >= 0;
			for (int i = 1; i < words.Length && readable; i++)
			{
				// Each key must name a defined KeyCode and appear only once: "120 Space Space"
				// fails at keys.Add, and the whole line is skipped.
				readable = Enum.TryParse(words[i], out KeyCode key) && Enum.IsDefined(key) && keys.Add(key);
			}
			if (!readable)
			{
				Console.WriteLine("line " + lineNumber + " skipped, not FRAMES [KEY ...]: " + line.Trim());
				continue;
			}
			// The set stays held for every frame of the line. "0 Space" has no effect, since no
			// frame runs before the next line replaces the set.
			Engine.held = keys;
			for (int f = 0; f < frames; f++)
			{
				Engine.Step();
				// At 60 frames a second this prints once per simulated second: frame 60 is t=1.0s.
				if (Engine.frame % 60 == 0)
				{
					Console.WriteLine(Status());
				}
			}
		}
		Console.WriteLine("-- end of input at " + Status());
		foreach (GameObject g in Engine.objects)
		{
			Text t = g.GetComponent<Text>();
			if (t != null)
			{
				Console.WriteLine(t.name + ": " + t.text);
			}
		}
		return 0;
	}

	static string Status()
	{
		string status = string.Format("t={0:F1}s scene={1}", Engine.time, Application.loadedLevel);
		GameManager game = UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager;
		GameObject ship = GameObject.Find("PlayerShip");
		ScoreManager score = UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		// Only the game scene has all three objects, so during the intro the status shows just
		// time and scene.
		if (game != null && ship != null && score != null)
		{
			// The roll is the angle of the model's up vector in the x-y plane. Up (-1,0) gives
			// atan2(1,0) = 90. Up (1,0) gives -90, which +360 and % 360 turn into 270.
			Vector3 up = ship.GetComponent<PlayerController>().display.localRotation * Vector3.up;
			status += string.Format(" level={0} ship={1} roll={2:F0} score={3} ahead:", game.currentLvl, ship.transform.position,
				(Math.Atan2(-up.x, up.y) * 180 / Math.PI + 360) % 360, score.scoreText.text);
			// What the panels carry, the way a player would see the ground ahead.
			foreach (string tag in new[] { "Enemy", "Pickup", "Untagged" })
			{
				status += " " + Engine.objects.FindAll(g => g.CompareTag(tag) && g.transform.parent != null && g.transform.parent.name.StartsWith("Panel")).Count;
			}
			status += " enemies, coins, props";
			GameObject boss = GameObject.Find("boss");
			if (boss != null)
			{
				status += " boss=" + boss.transform.position;
			}
		}
		return status;
	}
}
