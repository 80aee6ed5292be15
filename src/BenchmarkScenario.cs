/*
 * Measures frame rate across a fixed sequence of scenes and reports a score to a server. Becnhmark
 * picks a quality level, runs the synthetic tests and then three skirmish runs, each through
 * Check, which records one fps value into marks. SendResults then turns the marks into a score and
 * a fail count, sends them by web request and, when asked, shows the server's reply in a dialog.
 * The game then ends and time is frozen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class BenchmarkScenario : NativeScenario
{
	public Node EmptyPlace;
	public Node Fog;
	public Node Middle;
	public Node HumanSpawn;
	public Node ComputerSpawn;
	
	/// <summary>
	/// One entry per Check call, in run order; the score, the fail count and the result string all
	/// read this list.
	/// </summary>
	List<Mark> marks = new List<Mark>();
    public override InitialProgress HumanPlayer { get { return DevSetup.HumanRace; } }
    public override InitialProgress ComputerPlayer { get { return DevSetup.NatureRace; } }

	class Mark
	{
		internal string name;
		internal float fps;
	}

	delegate void Callback();

	protected override void StartScenario()
	{
		StartCoroutine(Becnhmark());
	}

	IEnumerator Becnhmark()
	{
		// Detected quality is applied before any measurement, so every test runs at that level.
		QualityDetection.SetQuality((int) QualityDetection.DetectQuality(), true, false);
		Debug.Log("Quality " + QualityDetection.GetQualityLevel());
		yield return StartCoroutine(SinteticTests());
		yield return StartCoroutine(Skirmish());
		SendResults(true);
		The.gameLogic.EndGame();
		// Time scale zero freezes the game after the run, while the results request started just
		// before still finishes.
		Utils.SetTimeScale(0);
	}

	void cpu()
	{
		for(int i = 0; i < 1; i++)
			The.AllGraph.BuildGraph();
	}

	void LookAt(Node node)
	{
		The.ui.UnlockCamera();
		The.ui.CameraFollow(node.transform, 100f, 2f);
		The.ui.LockCamera();
	}

	void LookAt(Monster m)
	{
		The.ui.UnlockCamera();
		The.ui.CameraFollow(m.transform, 100f, 2f);
		The.ui.LockCamera();
	}

	IEnumerator Skirmish()
	{
		The.Players.Human.UnlockAll();
		The.Players.Computer.UnlockAll();
		The.Players.Human.ResearchDefaultAttack(DevSetup.InitialSpells[The.Players.Human.Race]);
		The.Players.Computer.ResearchDefaultAttack(DevSetup.InitialSpells[The.Players.Computer.Race]);
		LookAt(Middle);
		The.Players.Local.Vision.DisableFog();
		// Both sides get the same skirmish AI, and human control passes to the computer, so the
		// run needs no input.
		The.gameLogic.AddSkirmishAI(The.Players.Human, new SkirmishConfig() {InitialTier = 4.5f});
		The.gameLogic.AddSkirmishAI(The.Players.Computer, new SkirmishConfig() {InitialTier = 4.5f});
		The.Players.Human.Control = PlayerControl.Computer;
		StartCoroutine(RespawnHero(The.Players.Human));
		StartCoroutine(RespawnHero(The.Players.Computer));

        // Resources are reset to 2000 each before every 30-second check, so each run starts on
        // equal funds.
        The.Players.Human.Resources = new ProtectedResources(2000, 2000);
        The.Players.Computer.Resources = new ProtectedResources(2000, 2000);
		yield return StartCoroutine(Check("skirmish1", null, 30));
		
		The.Players.Human.Resources = new ProtectedResources(2000, 2000);
		The.Players.Computer.Resources = new ProtectedResources(2000, 2000);
		yield return StartCoroutine(Check("skirmish2", null, 30));
		
		The.Players.Human.Resources = new ProtectedResources(2000, 2000);
		The.Players.Computer.Resources = new ProtectedResources(2000, 2000);
		yield return StartCoroutine(Check("skirmish3", null, 30));
	}

	IEnumerator DrawUnitCount()
	{
		while (true)
		{
			HashSet<MonsterKind> monsters = new HashSet<MonsterKind>();
			int totalUnits = 0;
			foreach (Monster m in GameObject.FindObjectsOfType(typeof(Monster)))
			{
				totalUnits++;
				monsters.Add(m.MonsterKind);
			}
			The.ui.messages.Add(totalUnits + "/" + monsters.Count, MessageKind.SubCentred, "unitCount");
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator SinteticTests()
	{
		LookAt(Fog);
		yield return new WaitForSeconds(1);
		yield return StartCoroutine(Check("fog+tiles"));
		LookAt(EmptyPlace);
		yield return new WaitForSeconds(1);
		yield return StartCoroutine(Check("nothing"));
		yield return new WaitForSeconds(3);
		// Started without a yield, so this 3-second check runs while the two waves below spawn.
		StartCoroutine(Check("hidden_ai(20)"));
		StartCoroutine(SpawnWave(MonsterKind.RevoGirl, Player.Human, 0.1f, 5, HumanSpawn, 1));
		StartCoroutine(SpawnWave(MonsterKind.ElfArcher, Player.Computer, 0.1f, 5, ComputerSpawn, 1));
		yield return new WaitForSeconds(3);
		RemoveMobs();
		yield return new WaitForSeconds(1);
		RemoveMobs();
		yield return new WaitForSeconds(2);
		SpawnHero(Player.Human, HumanSpawn);
		StartCoroutine(Check("mob_duel(15)-ai", null, 5));
		// Five rounds, each spawning two units per side, waiting one frame, stopping their AI and
		// moving the camera to one of them.
		for (int i = 0; i < 5; ++i)
		{
			Monster a = Spawn(MonsterKind.RevoGirl, Player.Human, HumanSpawn);
			Monster h = Spawn(MonsterKind.Hammer, Player.Human, HumanSpawn);
			Monster b = Spawn(MonsterKind.Mastadont, Player.Computer, ComputerSpawn);
			Monster c = Spawn(MonsterKind.ElfArcher, Player.Computer, ComputerSpawn);
			yield return null;
			a.ai.StopAI();
			h.ai.StopAI();
			b.ai.StopAI();
			c.ai.StopAI();
			LookAt(a);
			yield return new WaitForSeconds(1);
		}
		RemoveMobs();
		yield return new WaitForSeconds(2);
		RemoveMobs();
		yield return new WaitForSeconds(1);
	}

	private static void RemoveMobs()
	{
		// The loop walks a copy of the unit list taken before any unit dies.
		foreach (Attackable attackable in new List<Attackable>(The.Cells.GetAllUnits()))
			if (attackable.monster != null)
				attackable.monster.Die();
	}

	/// <summary>
	/// Counts frames until game time passes duration, then divides by real elapsed time, so the
	/// result is frames per real second even when time scale is not one.
	/// </summary>
	IEnumerator Check(string name, Callback callback = null, float duration = 3)
	{
		Debug.Log("Running " + name);
		float startTime = Time.time;
		float realStartTime = Time.realtimeSinceStartup;
		int frames = 0;
		// The do-while always runs at least one frame, and callback, when given, runs before each
		// frame.
		do
		{
			if (callback != null)
				callback();
			yield return null;
			frames++;
		} while (Time.time - startTime < duration);
		float deltaTime = Time.realtimeSinceStartup - realStartTime;
		float fps = frames/deltaTime;
		marks.Add(new Mark() {name = name, fps = fps});
	}

	void SendResults(bool showDialog)
	{
		
		string platform = Application.platform.ToString();
		string resolution = string.Format("{0}x{1}", Screen.width, Screen.height);
		string quality = QualitySettings.names[QualityDetection.GetLevel()];
		string deviceType = Utils.GetDeviceType(true);
		string estimationMark = ((int)QualityDetection.GetEstimation()).ToString();
		string description = string.Format("{0} {1}({2}) {3} {4}/{5} Mb {6} ({7})", deviceType, quality, estimationMark, resolution, SystemInfo.systemMemorySize, 
			SystemInfo.graphicsMemorySize, SystemInfo.operatingSystem, SystemInfo.deviceName);
		StartCoroutine(EncodeRequestWWWPost(deviceType, platform, description, showDialog));
	}

	private IEnumerator EncodeRequestWWWPost(string device, string platform, string description, bool showDialog)
	{
		// The result is the fps values to one decimal, tab-separated in test order.
		string result = string.Join("\t", marks.Select(x => x.fps.ToString("F1")).ToArray());
		string debugResult = string.Join("\n", marks.Select(x => string.Format("{0} = {1}",x.name, x.fps.ToString("F1"))).ToArray());
		int mark = GetMark();
		// Fails read as the count under 20 fps, then two slashes, then the total test count, e.g.
		// "2//9".
		string fails = GetFails() + "//" + marks.Count;
		string request = GlobalSetup.BenchmartPath +
			"?description=" + WWW.EscapeURL(description) +
				"&device=" + WWW.EscapeURL(device) +
				"&platform=" + WWW.EscapeURL(platform) + 
				"&result=" + WWW.EscapeURL(result) +
				"&mark=" + mark +
				"&fails=" + fails;
        Debug.Log(request);
		WWW www = new WWW(request);
		yield return www;
		if (showDialog)
		{
	        Monster hero = SpawnHero(Player.Human, null);
	        // An empty reply text leads to the failure line; otherwise the server reply comes
	        // first, then the sent values and each test's fps.
	        ShowDialog(new DialogConfig(hero, (string.IsNullOrEmpty(www.text) ? "FAILED to send results!\n" : www.text + "\nFollowing information was sent to server \n") +
			        "Mark: " + mark + "\n" +
			        "Fails: " + fails + "\n" +
			        "DeviceName: " + device + "\n" +
			        "Platform: " + platform + "\n" +
			        "Description: " + description + "\n" +
			                    debugResult));
		}
	}

	private int GetFails()
	{
		int fails = 0;
		foreach (Mark mark in marks)
			fails += mark.fps < 20 ? 1 : 0;
		return fails;
	}

	private int GetMark()
	{
		float sum = 0;
		foreach (Mark mark in marks)
		{
			float t = GetTestMark(mark.fps);
			sum += t;
		}
		// The average test mark scaled by 1000: marks of 1 and 2 give 1500.
		return (int)(1000*sum/marks.Count);
	}

	/// <summary>
	/// 58 fps scores 1 and 116 scores 1 + sqrt(1) = 2; below 58 the score falls linearly, with an
	/// extra penalty under 30: 29 fps gives 0.5 - 0.033 = 0.467, and 0 fps gives -1.
	/// </summary>
	private static float GetTestMark(float fps)
	{
		float mark = 0;
		if (fps < 58)
		{
			mark = 1 - (58 - fps)/58;
			if (fps < 30)
				mark -= (30 - fps)/30;
		}
		else
			mark += 1 + Mathf.Sqrt((fps - 58)/58);
		return mark;
	}
}
