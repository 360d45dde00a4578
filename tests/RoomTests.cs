#pragma warning disable SYSLIB0011
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Jobs 7-12: save, load, delete and share rooms, the pause menu, skins and helmets; then GameSave's rules.
public class RoomTests : GameTest
{
	const string Doors = "Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/";
	const string Opt = "Canvas/doors_holder/doors_mobile/doorRight/options/";
	const string Info = "Canvas/LoadRoomGUI/room_info/";
	/// <summary>
	/// Path of the first button the room list creates; the tests that use it have a single room
	/// listed, so this clone name reaches that one.
	/// </summary>
	const string RoomButton = "Canvas/LoadRoomGUI/rooms_list/panel/list/room_select_button(Clone)";

	public override void Dispose()
	{
		// the statics the pause menu and the workshop tab change outlive the test
		Localization.currentLanguage = Language.English;
		// The same first-start values ProgressTests restores, plus mainVolume, which the
		// pause-menu test moves with the all-sound slider.
		SoundManager.mainVolume = 0f; SoundManager.musicVolume = -5f; SoundManager.sfxVolume = 0f;
		// The field is private and static, so it is reached by reflection with a null target.
		typeof(LoadRoomGUI).GetField("CLOUD_SYNCED", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		base.Dispose();
	}

	/// <summary>
	/// Looked up by scene path on each use, so after a restart or exit it reaches the grid of the
	/// scene then loaded, not an old one.
	/// </summary>
	static PlacementGrid Grid { get { return Find("PlacementGrid").GetComponent<PlacementGrid>(); } }
	static string Text(string path) { return Find(path).GetComponent<Text>().text; }
	/// <summary>
	/// Reads the Animator's currentState, which the tests compare with state names such as open,
	/// close and show.
	/// </summary>
	static string Anim(string path) { return Find(path).GetComponent<Animator>().currentState; }
	/// <summary>
	/// The game writes rooms as name.room with the screenshot name.png beside them, both directly
	/// in DataPath.
	/// </summary>
	string DataFile(string name) { return Path.Combine(DataPath, name); }

	static void StartLab() { Frames(4); Click("Canvas/story_lab"); Frames(30); }

	static void PlaceMine()
	{
		Click("Canvas/BuildingGUI_mobile/explosives/b_mine");
		// (0, -3.5) lies in the floor zone; the press and release are split by frames so the drop
		// registers as a click on the grid.
		Mouse(0, -3.5f); Frames(2); Press(); Frames(2); Release(); Frames(3);
	}

	/// <summary>
	/// Saves the current grid through the pause menu: the name goes into the input field before the
	/// save button is clicked.
	/// </summary>
	static void SaveRoom(string name)
	{
		Click("Canvas/b_menu"); Frames(15);
		Click(Doors + "save_room");
		Set("Canvas/SaveRoomGUI/room_info/room_name", name);
		Click("Canvas/SaveRoomGUI/room_info/save"); Frames(15);
	}

	static void OpenRoomList() { Click("Canvas/b_menu"); Frames(15); Click(Doors + "load_room"); }

	/// <summary>
	/// Empties the grid through the clear-zones panel's Clear all button.
	/// </summary>
	static void ClearAll() { Click("Canvas/BuildingGUI_mobile/_ClearZones"); Click("Canvas/BuildingGUI_mobile/ClearZonesPanel/Clear_all"); Frames(3); }

	/// <summary>
	/// Builds a room file without the game: each entry of types becomes one object at (0, -3.95)
	/// with placementType 1, unit scale and no rotation, so types {0, 0, 0} gives three objects of
	/// type 0. Levels default to all zeros, one per weapon type. No screenshot is written.
	/// </summary>
	void WriteRoom(string name, int[] types, int[] levels = null)
	{
		RoomData data = new RoomData();
		data.m_roomName = name;
		foreach (int t in types) data.m_objects.Add(new ObjectType { type = t, pos = new Vector3(0, -3.95f, 0), scale = Vector3.one, rotation = Quaternion.identity, placementType = 1 });
		data.m_weaponsLevels = (levels ?? new int[BaseWeapon.TYPE_COUNT]).ToList();
		using (FileStream f = File.Create(DataFile(name + ".room"))) new BinaryFormatter().Serialize(f, data);
	}

	/// <summary>
	/// Starts a round, requires it to be running, then types the killdummy cheat so the fatality
	/// follows.
	/// </summary>
	static void StartRoundAndKill()
	{
		Click("Canvas/BuildingGUI_mobile/b_StartGame"); Frames(120);
		Assert.Equal(Game.PLAY_MODE, Game.state);
		Type("killdummy"); Frames(3);
	}

	[Fact]
	public void SaveRoom_WritesTheRoomFileAndItsScreenshot()
	{
		StartLab();
		PlaceMine();
		SaveRoom("Lab 1");
		// GetUsedWeapons reads the saved room back and flags each weapon type it holds, so a set
		// mine flag shows the object reached the file.
		Assert.True(GameSave.GetUsedWeapons(DataFile("Lab 1.room"))[PlacementGrid.MINE]);
		byte[] png = File.ReadAllBytes(DataFile("Lab 1.png"));
		// The first four bytes of any PNG file are 0x89 followed by "PNG", so this checks the
		// screenshot is a PNG image.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4).ToArray());
		Assert.False(Find("Canvas/SaveRoomGUI").activeSelf);
		Assert.Equal("", Find("Canvas/SaveRoomGUI/room_info/room_name").GetComponent<InputField>().text);
		// After a save the doors stand open; the next menu click closes them again.
		Assert.Equal("open", Anim("Canvas/doors_holder/doors_mobile"));
		// the menu opens again after a save
		Click("Canvas/b_menu"); Frames(15);
		Assert.Equal("close", Anim("Canvas/doors_holder/doors_mobile"));
		AssertNoErrors();
	}

	[Fact]
	public void LoadRoom_RebuildsTheGrid_AndDeleteRemovesIt()
	{
		StartLab();
		PlaceMine();
		Vector3 pos = Grid.GetObjects()[0].transform.position;
		SaveRoom("Arena");
		ClearAll();
		Assert.Empty(Grid.GetObjects());
		OpenRoomList();
		Assert.Equal("Arena", Text(RoomButton + "/text"));
		Click(RoomButton);
		Assert.Equal("Arena", Text(Info + "name"));
		// The room holds one mine, so the cost shown is that mine's price.
		Assert.Equal("$75", Text(Info + "cost_dollars"));
		Assert.True(Find(Info + "load").GetComponent<Button>().interactable);
		Click(Info + "load"); Frames(3);
		// The loaded mine lands exactly where the saved one stood.
		Assert.Equal(pos, Grid.GetObjects().Single().transform.position);
		// Back returns to the menu, where load_room opens the list again without another b_menu
		// click.
		Click("Canvas/LoadRoomGUI/back");
		Click(Doors + "load_room");
		Click(RoomButton);
		Click(Info + "delete"); Frames(2);
		// Delete removes both the room file and its screenshot.
		Assert.False(File.Exists(DataFile("Arena.room")) || File.Exists(DataFile("Arena.png")));
		Assert.Null(EngineHost.Find(RoomButton));
		AssertNoErrors();
	}

	[Fact]
	public void ShareRoom_WritesItToTheWorkshopWithItsDescription()
	{
		StartLab();
		PlaceMine();
		SaveRoom("Arena");
		OpenRoomList();
		Click(RoomButton);
		Click(Info + "share");
		Set("Canvas/LoadRoomGUI/share_menu/room_description", "two mines and a dream");
		Click("Canvas/LoadRoomGUI/share_menu/share"); Frames(15);
		// The shared item is JSON text under DataPath/workshop, named after the room; the
		// description goes into a separate .meta.json file beside it.
		string item = File.ReadAllText(Path.Combine(DataPath, "workshop", "Arena"));
		Assert.Contains("\"m_roomName\":\"Arena\"", item);
		Assert.Contains("two mines and a dream", File.ReadAllText(Path.Combine(DataPath, "workshop", "Arena.meta.json")));
		Assert.False(Find("Canvas/LoadRoomGUI").activeSelf);
		Assert.Equal("open", Anim("Canvas/doors_holder/doors_mobile"));
		// the workshop hands it back as subscribed: the workshop tab stores it, lists it and loads it
		OpenRoomList();
		Click("Canvas/LoadRoomGUI/cloud");
		// Taking the subscribed room stores it as name.subroom.
		Assert.True(File.Exists(DataFile("Arena.subroom")));
		Click(RoomButton);
		Assert.Equal("Arena", Text(Info + "name"));
		Click(Info + "load"); Frames(8);
		// Loading a subscribed room writes its screenshot as name_sub.png.
		Assert.True(File.Exists(DataFile("Arena_sub.png")));
		AssertNoErrors();
	}

	[Fact]
	public void PauseMenu_OptionsLanguageAndExit()
	{
		StartLab();
		Click("Canvas/b_menu"); Frames(15);
		Assert.Equal("close", Anim("Canvas/doors_holder/doors_mobile"));
		// the camera widens for the menu, and its vertical scale follows
		Assert.Equal(Screen.height / Find("Main Camera").GetComponent<MainCamera>().GetSizeY(), MainCamera.GAME_SCALE_Y, 3);
		Assert.True(MainCamera.GAME_SCALE_Y < 1f);
		Click(Doors + "option"); Frames(10);
		Assert.Equal("show", Anim(Opt.TrimEnd('/')));
		Set(Opt + "allSound", "0.5");
		Set(Opt + "music", "0.1");
		Set(Opt + "effects", "0.01");
		// The expected values match 20·log10 of each slider value: 0.5 gives -6.02, 0.1 gives -20
		// and 0.01 gives -40 decibels.
		Assert.Equal(-6.02f, SoundManager.mainVolume, 2);
		Assert.Equal(-20f, SoundManager.musicVolume, 2);
		Assert.Equal(-40f, SoundManager.sfxVolume, 2);
		Set(Opt + "lang", "1");
		Assert.Equal("ИГРАТЬ", Text(Doors + "play/Text"));
		Set(Opt + "lang", "0");
		Assert.Equal("PLAY", Text(Doors + "play/Text"));
		Click(Doors + "play"); Frames(15);
		Assert.Equal("open", Anim("Canvas/doors_holder/doors_mobile"));
		Click("Canvas/b_menu"); Frames(15);
		Click(Doors + "exit"); Frames(30);
		// Exit leaves the lab for the start screen: its lab button is back and no Game object
		// remains.
		Assert.NotNull(EngineHost.Find("Canvas/story_lab"));
		Assert.Null(EngineHost.Find("Game"));
		AssertNoErrors();
	}

	[Fact]
	public void Skins_UnlockAndChoose_TheRagdollAndItsBloodFollow()
	{
		// Set before the lab starts; the Z, D and H key presses below are what open skins and
		// helmets here.
		EngineHost.DebugBuild = true;
		StartLab();
		Click("Canvas/BuildingGUI_mobile/b_skins");
		Click("Canvas/SkinMenu/menu/categories/skins");
		Click("Canvas/SkinMenu/menu/holder/skins/1");
		Click("Canvas/SkinMenu/menu/ok");
		Assert.Equal(SkinEnum.Robot, SkinManager.instance.skinType);
		// Z opens the zombie skin, and its pop-up carries the zombi icon.
		Key("Z"); Frames(3);
		Assert.Contains("skin_icon_zombi", Show("Canvas/open_skin(Clone)"));
		// a skin opened while the popup shows is opened all the same
		Key("D");
		Assert.True(SkinManager.instance.IsSkinOpen(SkinEnum.Dummy));
		Frames(70);
		Click("Canvas/BuildingGUI_mobile/b_skins");
		Click("Canvas/SkinMenu/menu/categories/skins");
		// the pointer on a category lights its text; on an open skin it brings the hover frame, which the choice hides
		Assert.Equal(new Color(0, 1, 0.78431374f), Find("Canvas/SkinMenu/menu/categories/skins/text").GetComponent<Text>().color);
		Click("Canvas/SkinMenu/menu/holder/skins/1");
		Assert.False(Find("Canvas/SkinMenu/menu/holder/skins/1/pointer").activeSelf);
		Click("Canvas/SkinMenu/menu/ok"); Frames(2);
		// The same slot 1 that gave Robot before now gives Zombi, once that skin is open.
		Assert.Equal(SkinEnum.Zombi, SkinManager.instance.skinType);
		Assert.Equal("zombi_part1_0", Find("ragdoll/head").GetComponent<SpriteRenderer>().sprite.name);
		StartRoundAndKill();
		// The fatality's blood sprite and its spray colour both follow the chosen skin.
		Assert.Equal("zombi_blood", Find("FatalityManager/fatality(Clone)/blood").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(SkinManager.instance.skin.bloodColor, Find("FatalityManager/fatality(Clone)/blood_spray").GetComponent<ParticleSystem>().main.startColor.color);
		AssertNoErrors();
	}

	[Fact]
	public void Helmets_UnlockChooseAndBreak()
	{
		EngineHost.DebugBuild = true;
		StartLab();
		Key("Z"); Frames(70);
		Key("H"); Frames(70);
		// Which of helmets 1 to 3 the H press opened is not fixed, so the test finds the one open
		// helmet and uses its number in paths and sprite names; Single fails if none or several
		// are open.
		int open = Enumerable.Range(1, 3).Single(i => HelmetManager.instance.IsHelmetOpen(i));
		Click("Canvas/BuildingGUI_mobile/b_skins");
		Click("Canvas/SkinMenu/menu/holder/helmets/" + open);
		Click("Canvas/SkinMenu/menu/categories/skins");
		Click("Canvas/SkinMenu/menu/holder/skins/1");
		Click("Canvas/SkinMenu/menu/ok"); Frames(2);
		GameObject helmet = Find("ragdoll/head/helmet/staticHelmet");
		Assert.True(helmet.activeInHierarchy);
		Assert.Equal("helmet_" + open, helmet.GetComponent<SpriteRenderer>().sprite.name);
		StartRoundAndKill();
		// On the kill the helmet leaves the head, with no parent, and switches to its broken
		// sprite.
		Assert.Null(helmet.transform.parent);
		Assert.Equal("helmet_broken_" + open, helmet.GetComponent<SpriteRenderer>().sprite.name);
		Frames(80);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null, checking
		// the plain reference, would not see.
		Assert.True(helmet == null, "the broken helmet fades and goes");
		// a stop while an unlock's pop-up shows takes the pop-up away, and the next unlock has its own
		for (int i = 0; i < 30 && EngineHost.Find("Canvas/open_hat(Clone)") == null; i++)
			Key("H");
		Click("Canvas/IngameGUI/b_stop"); Frames(80);
		Assert.Null(EngineHost.Find("Canvas/open_hat(Clone)"));
		for (int i = 0; i < 30 && EngineHost.Find("Canvas/open_hat(Clone)") == null; i++)
			Key("H");
		Assert.NotNull(EngineHost.Find("Canvas/open_hat(Clone)"));
		AssertNoErrors();
	}

	// ---- GameSave rules

	[Fact]
	public void GameSave_SaveAndLoadKeepTheData()
	{
		// Works on GameSave's statics without the UI: after Save, gameData and the money are
		// cleared so that only Load can bring the values back from the file.
		PlayerMoney.IncDollars(500);
		GameSave.UpdateLabStoryDamageRecord(4321);
		GameSave.SetTutorialProgress(5);
		GameSave.OpenStoryWeapon(7);
		int dollars = PlayerMoney.GetDollars();
		GameSave.Save();
		GameSave.gameData = new GameData();
		PlayerMoney.ResetMoney();
		GameSave.Load();
		Assert.Equal(dollars, PlayerMoney.GetDollars());
		Assert.Equal(4321, GameSave.GetDamageRecord());
		Assert.Equal(5, GameSave.GetTutorialProgress());
		Assert.True(GameSave.gameData.m_openedWeaponsStory[7]);
		// The loaded data holds one upgrade entry per weapon type.
		Assert.Equal(BaseWeapon.TYPE_COUNT, GameSave.gameData.m_upgrades.Count);
	}

	/// A save the binder refuses, like a corrupt one, is read as none: the restarted game starts fresh and saves over it.
	[Fact]
	public void GameSave_BinderRefusesAnotherTypeInASaveOrRoomFile()
	{
		StartLab();
		PlayerMoney.IncDollars(500);
		foreach (string file in new[] { "gameSave0182.gd", "evil.room" })
			using (FileStream f = File.Create(DataFile(file))) new BinaryFormatter().Serialize(f, new List<string> { "not game data" });
		// Reading the room directly lets the refusal through as a SerializationException, while
		// the restart below treats the bad save as absent.
		Assert.Throws<SerializationException>(() => GameSave.GetRoomCost(DataFile("evil.room")));
		EngineHost.Quit();
		EngineHost.Start(Path.Combine(System.AppContext.BaseDirectory, "layout"), DataPath);
		StartLab();
		Assert.NotNull(Find("ragdoll"));
		Assert.Equal(BaseWeapon.TYPE_COUNT, GameSave.gameData.m_upgrades.Count);
		// The dollars added before the restart are not there: money is back at the start amount.
		Assert.Equal(GameCenter.START_DOLLAR_COUNT, PlayerMoney.GetDollars());
		AssertNoErrors();
	}

	[Fact]
	public void GameSave_RoomFiles()
	{
		StartLab();
		PlaceMine();
		GameObject mine = Grid.GetObjects().Single();
		// Listing the same mine twice makes a two-object room, longer than the save that follows.
		GameSave.SaveRoom("Arena", new List<GameObject> { mine, mine });
		// a shorter room over the longer one reads back as the shorter one
		GameSave.SaveRoom("Arena", new List<GameObject> { mine });
		// The cost equals one mine's, so nothing of the longer first file is read back.
		Assert.Equal(Grid.GetCost(PlacementGrid.MINE), GameSave.GetRoomCost(DataFile("Arena.room")));
		GameSave.LoadRoom(DataFile("Arena.room"));
		Assert.Single(Grid.GetObjects());
		// subscribed rooms keep only the file name of what they are called; no name becomes no_name
		GameSave.SaveSubscribedRoom("{\"m_roomName\":\"../../Evil\"}");
		GameSave.SaveSubscribedRoom("{\"m_roomName\":\"\"}");
		// Subscribed rooms appear only in the workshop list, never among the local .room files.
		Assert.Equal(new[] { DataFile("Arena.room") }, GameSave.GetRoomsList().Select(Path.GetFullPath));
		Assert.Equal(new[] { "Evil.subroom", "no_name.subroom" }, GameSave.GetWorkshopRoomsList().Select(Path.GetFileName).OrderBy(n => n));
		File.WriteAllBytes(DataFile("Arena.png"), new byte[1]);
		// DeleteRoom takes the room path and the screenshot path and removes both.
		GameSave.DeleteRoom(DataFile("Arena.room"), DataFile("Arena.png"));
		Assert.Empty(GameSave.GetRoomsList());
		Assert.False(File.Exists(DataFile("Arena.png")));
		AssertNoErrors();
	}

	[Fact]
	public void GameSave_RoomCost_AndWhatTheLoadButtonAllows()
	{
		StartLab();
		// A room file that does not exist costs 0 instead of throwing.
		Assert.Equal(0, GameSave.GetRoomCost(DataFile("missing.room")));
		WriteRoom("Mines", new[] { 0, 0, 0 });
		WriteRoom("Saw", new[] { PlacementGrid.SAW });
		int[] levels = new int[BaseWeapon.TYPE_COUNT]; levels[0] = 2;
		WriteRoom("Upgraded", new[] { 0 }, levels);
		// The cost is the sum of the objects' prices: three objects of type 0 cost three times
		// one.
		Assert.Equal(3 * Grid.GetCost(0), GameSave.GetRoomCost(DataFile("Mines.room")));
		OpenRoomList();
		Button load = Find(Info + "load").GetComponent<Button>();
		// Picks a room by its shown name: it switches to the local tab, finds the list child whose
		// text matches and invokes its onClick, then returns the money_info text, or empty when
		// that is hidden. First throws if no room has the name.
		string Select(string name)
		{
			EngineHost.Click("Canvas/LoadRoomGUI/local"); Frames(1);
			Transform list = Find("Canvas/LoadRoomGUI/rooms_list/panel/list").transform;
			Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i))
				.First(t => t.Find("text").GetComponent<Text>().text == name).GetComponent<Button>().onClick.Invoke();
			Frames(1);
			return Find(Info + "load/money_info").activeSelf ? Text(Info + "load/money_info") : "";
		}
		// the wallet (75) and the grid's worth count against the price
		Assert.Equal("- $" + (3 * Grid.GetCost(0) - PlayerMoney.GetDollars()), Select("Mines"));
		Assert.False(load.interactable);
		// a weapon not yet opened, or a higher upgrade, keeps it shut though money is enough
		Type("givemedollars");
		Select("Saw");
		// Requires both that the button is shut and that weapons_check lists at least one weapon.
		Assert.False(load.interactable || Find(Info + "weapons_check").transform.childCount == 0);
		Select("Upgraded");
		Assert.False(load.interactable);
		// The upgrades check ends with the level the room asks for, 2 here for type 0.
		Assert.EndsWith(" 2", Find(Info + "upgrades_check").GetComponentInChildren<Text>().text);
	}
}
