using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// A round from start to stop: the weapons, the damage shown and paid, the cheats and fatality,
/// the camera, decals and clear screen, and the on-screen texts.
public class RoundTests : GameTest
{
	const string GUI = "Canvas/BuildingGUI_mobile/";

	static string TextOf(string path)
	{
		GameObject go = Find(path);
		Text t = go.GetComponent<Text>();
		return t != null ? t.text : go.GetComponent<TextMesh>().text;
	}

	/// A limb's bar text "health/max": part 0 or 1.
	static int Health(DamageStat s, int part = 0)
	{
		return int.Parse(s.transform.Find("value").GetComponent<Text>().text.Split('/')[part]);
	}

	static void EnterLab(string button)
	{
		Frames(5);
		Click("Canvas/" + button);
		Frames(60);
	}

	/// Buys a weapon with its button and drops it at the world point x, y.
	static void Place(string button, float x, float y)
	{
		Click(GUI + button);
		Mouse(x, y);
		Frames(3);
		Press();
		Frames(3);
		Release();
		Frames(5);
	}

	/// The story lab's first steps: the tutorial's mine button, then the mine on the floor under the door.
	static BaseWeapon StoryWithMine()
	{
		EnterLab("story_lab");
		Click("Canvas/TutorialHolder/stage_0/place_mine");
		Place("explosives/b_mine", -0.5f, -3.9f);
		return Find("mine_mobile(Clone)").GetComponent<BaseWeapon>();
	}

	/// The sandbox lab with a crossbow low on the left wall.
	static BaseWeapon SandboxWithCrossbow()
	{
		EnterLab("sandbox_lab");
		Click(GUI + "b_fireguns");
		Place("fireguns/b_crossbow", -9f, -3.8f);
		return Find("crossbow(Clone)").GetComponent<BaseWeapon>();
	}

	/// Starts the round and waits until the doors have closed and the weapons play.
	static void StartRound()
	{
		Click(GUI + "b_StartGame");
		for (int i = 0; i < 60 && Game.state != Game.PLAY_MODE; i++)
			Frames(1);
		Assert.Equal(Game.PLAY_MODE, Game.state);
	}

	/// Two rocket launchers low on the left wall, and a minigun on the right one if asked; they are for the full version, so
	/// the test's own ad gives free starts.
	static void RocketRound(bool withMinigun = false)
	{
		EnterLab("sandbox_lab");
		Place("explosives/b_rocket", -9f, -3.5f);
		Place("explosives/b_rocket", -9f, -1.5f);
		if (withMinigun)
		{
			Click(GUI + "b_fireguns");
			Place("fireguns/b_minigun", 9f, -3.5f);
		}
		Click(GUI + "b_StartGame");
		Heyzap.HZInterstitialAd.StandInSupplyAd();
		Click("Canvas/end_starts_dialog(Clone)/adsHolder/ads");
		StartRound();
		for (int i = 0; i < 150 && Find("Managers/DecalManager").transform.childCount == 0; i++)
			Frames(1);
	}

	static void Stop()
	{
		Click("Canvas/IngameGUI/b_stop");
		Frames(40);
	}

	[Fact]
	public void PlayARound_WeaponsFire_DamageShows_NewRecordPays()
	{
		BaseWeapon mine = StoryWithMine();
		Assert.Equal(0, PlayerMoney.GetDollars());
		StartRound();
		Assert.Equal("need_close", Find("GameBackground/door/holder/border").GetComponent<Animator>().currentState);
		Assert.True(Game.instance.GetRagdoll().isDropped);
		// The ragdoll falls onto the mine.
		for (int i = 0; i < 90 && mine.HaveAmmo(); i++)
			Frames(1);
		Frames(2);

		Assert.False(mine.HaveAmmo());
		Assert.Contains(Find("Managers/DamagesManager").GetComponentsInChildren<DamageDone>(), d => d.transform.Find("text").GetComponent<TextMesh>().text == "60");
		Assert.Equal("60", TextOf("Canvas/DamageGUI/damage_val"));
		// One limb's bar shows the 60 taken off its health.
		Assert.Single(Find("Canvas/DamageGUI").GetComponentsInChildren<DamageStat>(), s => Health(s) == Health(s, 1) - 60);
		Assert.Equal("NEW RECORD!", TextOf("Canvas/HealthGUI/damage_bar/DamageRecord/bg/name"));
		Assert.Equal("+ $209", TextOf("Canvas/HealthGUI/damage_bar/DamageRecord/bg/bonus"));
		Assert.Equal(209, PlayerMoney.GetDollars());
		AssertNoErrors();
	}

	[Fact]
	public void StopARound_BuildModeAgain_NewRagdoll_LayoutKept_TutorialOn()
	{
		BaseWeapon mine = StoryWithMine();
		StartRound();
		Stop();

		Assert.Equal(Game.BUILD_MODE, Game.state);
		Assert.True(Find(GUI.TrimEnd('/')).activeInHierarchy);
		Assert.False(Find("Canvas/IngameGUI").activeSelf);
		Assert.Equal(BaseWeapon.S_IDLE_BUILDING_MODE, mine.GetState());
		Assert.Equal("2", TextOf("ragdoll/body/number"));
		Assert.False(Game.instance.GetRagdoll().isDropped);
		Assert.Equal(5, GameSave.GetTutorialProgress());
		Assert.True(Find("Canvas/TutorialHolder/stage_5").activeSelf);
		AssertNoErrors();

		// The story slot holds the mine: a new start of the program puts it back.
		Vector3 pos = mine.transform.position;
		EngineHost.Quit();
		EngineHost.Start(System.IO.Path.Combine(AppContext.BaseDirectory, "layout"), DataPath);
		EngineHost.Frames(1);
		EnterLab("story_lab");
		Assert.Equal(pos, Find("mine_mobile(Clone)").transform.position);
		AssertNoErrors();
	}

	[Fact]
	public void CheatCodes_MoneyAndFatality()
	{
		BaseWeapon mine = StoryWithMine();
		Type("givemeeuro");
		Type("givemedollars");
		Assert.Equal(1, PlayerMoney.GetEuros());
		Assert.Equal(5000, PlayerMoney.GetDollars());

		Type("killdummy");
		Assert.Null(EngineHost.Find("FatalityManager/fatality(Clone)"));
		StartRound();
		Type("killdummy");
		Frames(2);

		Assert.Equal(Game.FATALITY_MODE, Game.state);
		Assert.True(Game.instance.GetRagdoll().isDead());
		Assert.Equal("FATALITY", TextOf("FatalityManager/fatality(Clone)"));
		Assert.Equal(BaseWeapon.S_FATALITY_WAIT, mine.GetState());
		Assert.True(Find("Canvas/IngameGUI/b_stop").GetComponent<Animator>().GetBool("blink"));
		AssertNoErrors();
	}

	[Fact]
	public void CameraMaskDecalsAndClearScreen_FollowTheRound()
	{
		Camera cam = Find("Main Camera").GetComponent<Camera>();
		int normalMask = cam.cullingMask;
		RocketRound();
		Assert.Equal("explosion_decal", Find("Managers/DecalManager").transform.GetChild(0).name);

		Type("killdummy");
		Assert.True(Find("GameBackground/black_scene").activeSelf);
		Assert.False(Find("GameBackground/scene").activeSelf);
		int fatalityMask = cam.cullingMask;
		Assert.NotEqual(normalMask, fatalityMask);

		Click("Canvas/IngameGUI/b_stop");
		Frames(1);
		Assert.True(Find("ClearScreen/ClearPlane").activeSelf);
		float lineX = Find("ClearScreen/clear_line").transform.position.x;
		Frames(5);
		Assert.True(Find("ClearScreen/clear_line").transform.position.x > lineX);
		Assert.Equal(0, Find("Managers/DecalManager").transform.childCount);
		Frames(30);
		Assert.False(Find("ClearScreen/ClearPlane").activeSelf);
		Assert.False(Find("ClearScreen/clear_line").activeSelf);
		Assert.False(Find("GameBackground/black_scene").activeSelf);
		Assert.NotEqual(fatalityMask, cam.cullingMask);
		Assert.Null(EngineHost.Find("FatalityManager/fatality(Clone)"));
		Assert.False(Find("MaskManager/backForSpike").activeSelf);
		Assert.Equal("need_open", Find("GameBackground/door/holder/border").GetComponent<Animator>().currentState);
		AssertNoErrors();
	}

	[Fact]
	public void LogVersionAndCombo_Show()
	{
		RocketRound();
		Frames(5);
		Assert.Equal("1.1.0", TextOf("Canvas/version"));
		Assert.Contains("Available items:", TextOf("Canvas/LogOutput/Text"));
		Assert.Contains("COMBO!", TextOf("Canvas/Combo/Text"));
		Assert.True(int.Parse(TextOf("Canvas/DamageGUI/damage_val")) > 400);
		// the rockets' hits open the combo and count once
		Assert.StartsWith(TextOf("Canvas/DamageGUI/damage_val") + " ", TextOf("Canvas/Combo/Text"));
		Assert.Equal(TextOf("Canvas/DamageGUI/damage_val"), TextOf("Canvas/DamageGUI/record_val"));
		AssertNoErrors();
	}

	// ---- rules

	[Fact]
	public void Combo_GrowsWithTheHitsAfterItOpens()
	{
		RocketRound(true);
		int opened = int.Parse(TextOf("Canvas/Combo/Text").Split(' ')[0]);
		Frames(20);
		Assert.True(int.Parse(TextOf("Canvas/Combo/Text").Split(' ')[0]) > opened);
		AssertNoErrors();
	}

	[Fact]
	public void Weapon_FiresSpendsAmmoHidesWhenEmpty_AndIsBackForBuilding()
	{
		BaseWeapon bow = SandboxWithCrossbow();
		Vector3 basePos = bow.transform.position;
		StartRound();
		Frames(60);
		Assert.InRange(bow.m_ammo, 1, bow.m_maxAmmo - 1);
		Assert.NotEqual(0f, bow.transform.Find("crossbow").eulerAngles.z);

		for (int i = 0; i < 900 && bow.gameObject.activeSelf; i++)
			Frames(1);
		Assert.Equal(0, bow.m_ammo);
		Assert.Equal(BaseWeapon.S_HIDEN, bow.GetState());
		Assert.False(bow.gameObject.activeSelf);

		Stop();
		Assert.True(bow.gameObject.activeSelf);
		Assert.Equal(BaseWeapon.S_IDLE_BUILDING_MODE, bow.GetState());
		Assert.Equal(bow.m_maxAmmo, bow.m_ammo);
		Assert.Equal(basePos, bow.transform.position);
		AssertNoErrors();
	}

	/// Low on the wall, a leg is nearer than the head, the first part of the ragdoll's list: the weapon takes the nearest.
	[Fact]
	public void Weapon_TargetsTheNearestPart()
	{
		BaseWeapon bow = SandboxWithCrossbow();
		FieldInfo target = typeof(BaseWeapon).GetField("m_dummy", BindingFlags.NonPublic | BindingFlags.Instance);
		StartRound();
		for (int i = 0; i < 60 && target.GetValue(bow) == null; i++)
			Frames(1);

		Vector3 c = bow.transform.Find("radius_renderer").position;
		float nearest = UnityEngine.Object.FindObjectsOfType<RagdollPart>().Min(p => Vector2.Distance(c, p.GetPosition()));
		Assert.InRange(Vector2.Distance(c, ((RagdollPart)target.GetValue(bow)).GetPosition()), nearest, nearest + 0.2f);
		AssertNoErrors();
	}

	[Fact]
	public void DamageRecord_OnlyANewRecordPays()
	{
		BaseWeapon mine = StoryWithMine();
		StartRound();
		Frames(60);
		Assert.Equal(209, PlayerMoney.GetDollars());
		Stop();

		// The same damage again is no new record: nothing is paid.
		StartRound();
		Frames(60);
		Assert.False(mine.HaveAmmo());
		Assert.Equal("60", TextOf("Canvas/DamageGUI/damage_val"));
		Assert.Equal("60", TextOf("Canvas/DamageGUI/record_val"));
		Assert.Equal(209, PlayerMoney.GetDollars());
		AssertNoErrors();
	}
}
