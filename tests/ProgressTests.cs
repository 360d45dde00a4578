using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Jobs 15-21: game speed, tutorial, achievements, language, upgrades, the intro cartoon, sounds and music.
public class ProgressTests : GameTest
{
	const string Speed = "Canvas/IngameGUI/SpeedGameGUI/";
	const string Tutorial = "Canvas/TutorialHolder/";
	const string Options = "Canvas/doors_holder/doors_mobile/doorRight/options/";

	static string TextAt(string path) { return Find(path).GetComponent<Text>().text; }

	static bool Played(string what) { return EngineHost.Sounds.Any(s => s.EndsWith(what)); }

	static void StartRound()
	{
		Click("Canvas/BuildingGUI_mobile/b_StartGame");
		Frames(60);
	}

	/// Picks up a weapon from its tab button and drops it at a world point.
	static void Place(string button, float x, float y)
	{
		Click("Canvas/BuildingGUI_mobile/" + button);
		Mouse(x, y);
		Frames(2);
		Press();
		Release();
		Frames(2);
	}

	/// Quits, starts again in the same data folder and enters the story lab.
	void RestartInTheStoryLab()
	{
		EngineHost.Quit();
		EngineHost.Start(Path.Combine(System.AppContext.BaseDirectory, "layout"), DataPath);
		Frames(1);
		Click("Canvas/story_lab");
		Frames(60);
	}

	GameData LoadSave()
	{
		using (FileStream f = File.OpenRead(Path.Combine(DataPath, "gameSave0182.gd")))
		{
			return (GameData)new BinaryFormatter().Deserialize(f);
		}
	}

	[Fact]
	public void SpeedButtonsAndKeysSetTheGameSpeed()
	{
		Click("Canvas/story_lab");
		Frames(60);
		StartRound();
		Click(Speed + "button0");
		Frames(30);
		Assert.Equal(0.25f, Time.timeScale, 3);
		Assert.False(Find(Speed + "button0").GetComponent<Button>().interactable);
		Key("Alpha2");
		Frames(30);
		Assert.Equal(0.5f, Time.timeScale, 3);
		Key("Alpha4");
		Frames(30);
		Assert.Equal(2f, Time.timeScale, 3);
		Key("Space");
		// a speed chosen while pausing waits for play, which resumes at it
		Key("Alpha1");
		Frames(60);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find(Speed + "playButton").activeSelf);
		Assert.False(Find(Speed + "pauseButton").activeSelf);
		Click(Speed + "playButton");
		Frames(60);
		Assert.Equal(0.25f, Time.timeScale, 3);
		Click(Speed + "button2");
		Frames(30);
		Assert.Equal(1f, Time.timeScale, 3);
		AssertNoErrors();
	}

	[Fact]
	public void TutorialLeadsFromTheMineToTheEndAndIsSaved()
	{
		Click("Canvas/story_lab");
		Frames(60);
		Assert.True(Find(Tutorial + "stage_0").activeInHierarchy);
		Assert.Contains("mine", TextAt(Tutorial + "stage_0/text"));
		Click(Tutorial + "stage_0/place_mine");
		Assert.True(Find(Tutorial + "stage_1").activeInHierarchy);
		Assert.NotEqual("", TextAt(Tutorial + "stage_1/text"));
		Place("explosives/b_mine", 0f, -3.9f);
		// the placed mine moves the tutorial on to the start step
		Assert.True(Find(Tutorial + "stage_3").activeInHierarchy);
		Assert.False(Find(Tutorial + "stage_1").activeSelf);
		StartRound();
		// the round ends (the dummy is killed): the next step asks to stop it
		Type("killdummy");
		Frames(30);
		Assert.True(Find(Tutorial + "stage_4").activeInHierarchy);
		Assert.NotEqual("", TextAt(Tutorial + "stage_4/text"));
		Click("Canvas/IngameGUI/b_stop");
		Frames(120);
		for (int stage = 5; stage <= 7; stage++)
		{
			Assert.True(Find(Tutorial + "stage_" + stage).activeInHierarchy, "stage " + stage);
			Assert.NotEqual("", TextAt(Tutorial + "stage_" + stage + "/text"));
			Click(Tutorial + "stage_" + stage + "/next");
		}
		Assert.False(Find("Canvas/TutorialHolder").activeSelf);
		Assert.Equal(8, LoadSave().m_tutorialProgress);
		AssertNoErrors();

		// the next start does not show it again
		RestartInTheStoryLab();
		Assert.False(Find("Canvas/TutorialHolder").activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void AnAchievementPaysAEuroOpensWeaponsAndTheTenthOpensTheSandbox()
	{
		const string Block = "Canvas/BuildingGUI_mobile/other/b_block";
		// a player who has completed nine achievements
		GameData data = new GameData();
		for (int i = 1; i <= 9; i++)
		{
			data.m_completedAchievements[i] = true;
		}
		Directory.CreateDirectory(DataPath);
		using (FileStream f = File.Create(Path.Combine(DataPath, "gameSave0182.gd")))
		{
			new BinaryFormatter().Serialize(f, data);
		}
		RestartInTheStoryLab();
		Transform bar = Find("Canvas/BaseGUI/total_progress").transform;
		Assert.Equal(9f / 120f, bar.localScale.x, 4);
		Assert.False(Find("Canvas/SandboxOpen").activeSelf);
		Assert.False(Find(Block).GetComponent<Button>().interactable);
		StartRound();
		Assert.True(Logged("Achievement 128 completed"));
		Assert.True(Played("oneshot:achive_complete"));
		Assert.Equal(10f / 120f, bar.localScale.x, 4);
		Assert.True(Find("Canvas/SandboxOpen").activeInHierarchy);
		Assert.Equal(1, PlayerMoney.GetEuros());
		// the achievement opens the block: its button takes clicks and blinks as new
		Click("Canvas/IngameGUI/b_stop");
		Frames(120);
		Assert.True(Find(Block).GetComponent<Button>().interactable);
		Assert.True(Find(Block + "/avaible").GetComponent<Animator>().GetBool("new"));
		GameData saved = LoadSave();
		Assert.True(saved.m_completedAchievements[0]);
		Assert.True(saved.m_sandboxAvaible);
		Assert.Equal(1, saved.m_euros);
		AssertNoErrors();

		// the next start opens it again, no longer as new
		RestartInTheStoryLab();
		Assert.True(Find(Block).GetComponent<Button>().interactable);
		Assert.False(Find(Block + "/avaible").GetComponent<Animator>().GetBool("new"));
		AssertNoErrors();
	}

	[Fact]
	public void ChangingTheLanguageRefreshesTheTexts()
	{
		Click("Canvas/story_lab");
		Frames(60);
		Click("Canvas/b_menu");
		Frames(15);
		Click("Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/option");
		Frames(15);
		string play = "Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/play/Text";
		Assert.Equal("PLAY", TextAt(play));
		Set(Options + "lang", "1");
		Assert.Equal("ИГРАТЬ", TextAt(play));
		Assert.Equal("ЯЗЫК", TextAt(Options + "t_language"));
		Assert.StartsWith("Добро пожаловать", TextAt(Tutorial + "stage_0/text"));
		Assert.Equal("Урон", TextAt("Canvas/DamageGUI/caption"));
		Set(Options + "lang", "0");
		Assert.Equal("PLAY", TextAt(play));
		Assert.StartsWith("Welcome", TextAt(Tutorial + "stage_0/text"));
		AssertNoErrors();
	}

	[Fact]
	public void UpgradesSetTheWeaponLevels()
	{
		Click("Canvas/story_lab");
		Frames(60);
		Assert.Equal("0/1", TextAt("Canvas/UpgradesGUI/u_mine/level"));
		Type("givemeeuro");
		Assert.Equal(1, PlayerMoney.GetEuros());
		Click("Canvas/UpgradesGUI/u_mine");
		Assert.Equal(0, PlayerMoney.GetEuros());
		Assert.Equal("1/1", TextAt("Canvas/UpgradesGUI/u_mine/level"));
		Assert.False(Find("Canvas/UpgradesGUI/u_mine").GetComponent<Button>().interactable);
		Assert.True(Played("oneshot:upgrade_weapon"));
		Assert.Equal(1, LoadSave().m_upgrades[0]);
		AssertNoErrors();

		// in the sandbox every weapon is at its top level: the rocket launcher holds two rockets
		EngineHost.Quit();
		EngineHost.Start(Path.Combine(System.AppContext.BaseDirectory, "layout"), DataPath);
		Frames(1);
		Click("Canvas/sandbox_lab");
		Frames(60);
		Assert.False(Find("Canvas/TutorialHolder").activeSelf);
		Place("explosives/b_rocket", -8.9f, 0f);
		Rocket rocket = Object.FindObjectOfType<Rocket>();
		Assert.Equal(2, rocket.GetLevel());
		Transform wheel = rocket.transform.Find("bazooka/move/bazooka_inside/wheel");
		Assert.True(wheel.Find("rocket_bot").gameObject.activeSelf);
		Assert.False(wheel.Find("holder").gameObject.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void IntroCartoonPlaysItsSoundsAndIsSkippedOnceAllowed()
	{
		// a first start, with no save: a test run before this one may have loaded one, which allows the skip
		EngineHost.Quit();
		Directory.Delete(DataPath, true);
		typeof(GameSave).GetField("m_canSkipCartoon", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		EngineHost.Start(Path.Combine(System.AppContext.BaseDirectory, "layout"), DataPath);
		Frames(40);
		Assert.True(Played("cartoonSource: oneshot:cartoon_1_bulck"));
		Assert.True(Played("cartoonSource: oneshot:cartoon_2_computer_idle"));
		// too early: a click does not skip it
		Press();
		Release();
		Assert.NotNull(EngineHost.Find("Cartoon"));
		Frames(90);
		Assert.True(Played("cartoonSource: oneshot:cartoon_4_stupid_whoop"));
		Press();
		Release();
		Assert.Null(EngineHost.Find("Cartoon"));
		Assert.Null(EngineHost.Find("Canvas/cartoon_hit_block(Clone)"));
		Assert.False(Played("oneshot:cartoon_5_red_button"));
		Frames(150);
		Assert.False(Played("oneshot:cartoon_5_red_button"));
		AssertNoErrors();
	}

	[Fact]
	public void SoundsAndMusicFollowTheGame()
	{
		Frames(5);
		Assert.True(Played("Music: menu_music"));
		Click("Canvas/sandbox_lab");
		Frames(60);
		Assert.True(Played("Music: sandbox_menu_music"));
		Click("Canvas/BuildingGUI_mobile/b_fireguns");
		Assert.True(Played("UISounds: oneshot:gui_category"));
		Place("fireguns/b_crossbow", -8.9f, 1.5f);
		Assert.True(Played("UISounds: oneshot:place_weapon_mobile"));
		StartRound();
		Assert.True(Played("UISounds: oneshot:close_ragdoll_door"));
		Assert.True(Played("Music: sandbox_game_music"));
		// sandbox play completes no story achievement
		Assert.False(Logged("Achievement 128 completed"));
		Frames(150);
		Assert.True(Played("bolt: oneshot:crossbow_hit_ragdoll"));
		Type("killdummy");
		Frames(30);
		Assert.True(Played("FatalitySound: oneshot:fatality_start"));
		// the music slider sets the music's volume
		Click("Canvas/b_menu");
		Frames(15);
		Click("Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/option");
		Frames(15);
		Assert.True(Played("UISounds: oneshot:gui_button"));
		Set(Options + "music", "0.5");
		Assert.Equal(0.5f, Find("Music").GetComponent<AudioSource>().volume, 3);
		Set(Options + "music", "1");
		AssertNoErrors();
	}

	[Fact]
	public void SavedVolumesReachTheUISoundsAfterARestart()
	{
		Click("Canvas/story_lab");
		Frames(30);
		Click("Canvas/b_menu");
		Frames(15);
		Click("Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/option");
		Set(Options + "effects", "0.1");
		// a restart in the same data folder
		EngineHost.Quit();
		EngineHost.Start(Path.Combine(System.AppContext.BaseDirectory, "layout"), DataPath);
		Frames(5);
		Assert.Equal(0.1f, Find("UISounds").GetComponent<AudioSource>().volume, 3);
		AssertNoErrors();
	}

	public override void Dispose()
	{
		base.Dispose();
		// the volumes are statics of the game: give later tests the first-start ones
		SoundManager.musicVolume = -5f;
		SoundManager.sfxVolume = 0f;
	}
}
