using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Jobs 1, 2, 3, 13, 14: choosing a mode, buying and placing weapons, editing the layout, the full version and the free starts.
public class BuildTests : GameTest
{
	const string Panel = "Canvas/BuildingGUI_mobile/";
	const string Dialog = "Canvas/end_starts_dialog(Clone)";

	static PlacementGrid Grid() { return Game.instance.placementGrid; }

	static void StartLab(string button) { Frames(5); Click("Canvas/" + button); Frames(30); }

	/// The weapon in hand goes to the point and is dropped with a left click.
	static void Place(float x, float y) { Mouse(x, y); Frames(3); Press(); Release(); Frames(8); }

	/// A right click on the weapon in hand (or under the mouse) sells it.
	static void RightClick() { Frames(6); EngineHost.Press(1); Frames(1); EngineHost.Release(1); Frames(6); }

	static GameObject[] Placed(int type)
	{
		return Grid().GetObjects().Where(o => o.GetComponent<GridElement>().GetWeaponType() == type
			&& o.GetComponent<GridElement>().GetState() == GridElement.BUILDING_IDLE).ToArray();
	}

	static string Text(string path) { return Find(path).GetComponent<Text>().text; }

	static int Locks(string tab) { return Find(Panel + tab).GetComponentsInChildren<Transform>(true).Count(t => t.name == "lock"); }

	/// The block at (-5, 0), then the fireguns tab.
	static void PlaceBlockThenOpenFireguns()
	{
		Click(Panel + "b_other");
		Click(Panel + "other/b_block");
		Place(-5, 0);
		Click(Panel + "b_other2"); Click(Panel + "b_exposives"); Click(Panel + "b_fireguns");
	}

	static bool PlacedGunOnWall()
	{
		Click(Panel + "b_fireguns");
		Click(Panel + "fireguns/b_gun");
		Place(-8.8f, 0);
		Click(Panel + "b_meleeweapons");  // changing the tab sells the copy in hand
		return Placed(PlacementGrid.GUN).Length == 1;
	}

	[Theory]
	[InlineData("story_lab", false)]
	[InlineData("sandbox_lab", true)]
	public void Job01_ChoosingALabLoadsTheBuildingScene(string button, bool sandbox)
	{
		StartLab(button);
		Assert.NotNull(Game.instance);
		Assert.Equal(sandbox, GameMode.GetInSandbox());
		Assert.Equal(Game.BUILD_MODE, Game.state);
		Assert.Equal("1", Find("ragdoll/body/number").GetComponent<TextMesh>().text);
		Assert.Equal(75, PlayerMoney.GetDollars());
		Assert.Equal("0", Find("GameBackground/countStarts/count").GetComponent<TextMesh>().text);
		Assert.Equal(sandbox, Find("Canvas/BaseGUI/sandbox_label").activeSelf);
		Assert.Equal(sandbox, Find(Panel + "meleeweapons/b_hook").GetComponent<Button>().interactable);
		AssertNoErrors();
	}

	[Fact]
	public void Job02_BuyingAMineTakesItsPriceAndPlacesItOnTheFloor()
	{
		StartLab("story_lab");
		Click(Panel + "explosives/b_mine");
		Assert.Equal(0, PlayerMoney.GetDollars());
		GameObject mine = Grid().GetObjects().Single();
		Mouse(2, 0);
		Assert.InRange(mine.transform.position.x, 1.5f, 2.5f);  // follows the mouse
		Mouse(0, -4);
		Assert.Equal(GridElement.PLACEMENT_FLOOR, mine.GetComponent<GridElement>().GetMyPlacement());
		Assert.Equal(90f, mine.transform.eulerAngles.z, 2);
		Press(); Release(); Frames(3);
		Assert.Equal(GridElement.BUILDING_IDLE, mine.GetComponent<GridElement>().GetState());
		// The next copy cannot be paid for: nothing in hand, the info box blinks and the no-money sound plays.
		Assert.Single(Grid().GetObjects());
		Assert.True(Find("Canvas/WeaponInfo").GetComponent<Animator>().IsTriggerSet("no_money"));
		Assert.Contains("UISounds: oneshot:no_money", EngineHost.Sounds);
		AssertNoErrors();
	}

	/// A black hole in hand over the door, where the ragdoll waits, does nothing to it.
	[Fact]
	public void Job02_AWeaponHeldOverTheDoorLeavesTheRagdollAlone()
	{
		StartLab("sandbox_lab");
		Click(Panel + "explosives/b_blackhole");
		Mouse(0, 1.8f);
		Frames(60);

		Assert.Equal(0f, Game.instance.GetRagdoll().GetTotalDamage());
		AssertNoErrors();
	}

	[Fact]
	public void Job03_EditingTheLayout()
	{
		StartLab("sandbox_lab");
		Click(Panel + "b_meleeweapons");
		Click(Panel + "meleeweapons/b_saw");
		Place(-3, 0);
		RightClick();  // the next saw in hand is sold
		GameObject saw = Placed(PlacementGrid.SAW).Single();
		Mouse(3, 0); Mouse(-3, 0); Frames(2);  // hover: selected, the rotation-direction button shows
		Assert.True(saw.transform.Find("selection_renderer").gameObject.activeSelf);
		Click(Panel + "b_rotationDirrection");
		Assert.Equal(-360f, saw.GetComponent<BaseWeapon>().m_rotationSpeed);
		Press(); Release(); Frames(2);  // the pointer is on the button: it stays shown, and the press takes no weapon
		Assert.True(Find(Panel + "b_rotationDirrection").activeSelf);
		Assert.False(Grid().IsCurrObjectExist());
		Mouse(-3, 0); Frames(6); Press(); Release(); Frames(2);  // back on the saw: picked up and moved
		Place(4, -1);
		Assert.Equal(new Vector3(3, 0, 0), saw.transform.position);
		Mouse(4.5f, -1.5f); RightClick();  // sold
		Assert.Empty(Grid().GetObjects());
		Assert.Equal(75, PlayerMoney.GetDollars());  // free in sandbox

		// The block's side zones: a gun snaps left (mirrored), right and on top.
		PlaceBlockThenOpenFireguns();
		Click(Panel + "fireguns/b_gun");
		Place(-6.75f, -0.5f);
		Place(-3.25f, -0.5f);
		Place(-5, 1.75f);
		GameObject[] guns = Placed(PlacementGrid.GUN);
		Assert.Equal(new[] { 6, 7, 8 }, guns.Select(g => g.GetComponent<GridElement>().GetMyPlacement()));
		Assert.All(guns, g => Assert.Equal("block(Clone)", g.transform.parent.name));
		Assert.Equal(-1f, guns[0].transform.localScale.x);

		// Teleports come in pairs: placing one puts the second in hand; selling one sells both.
		Click(Panel + "b_meleeweapons"); Click(Panel + "b_other");
		Click(Panel + "other/b_teleport");
		Place(3, -3.8f);
		Place(3, 3.3f);
		Assert.Equal(2, Placed(PlacementGrid.TELEPORT).Length);
		Assert.False(Grid().IsCurrObjectExist());
		Mouse(3, -4); RightClick();
		Assert.Empty(Placed(PlacementGrid.TELEPORT));

		Click(Panel + "_ClearZones");
		Click(Panel + "ClearZonesPanel/Clear_all");
		Frames(120);
		Assert.Empty(Grid().GetObjects());
		AssertNoErrors();
	}

	[Fact]
	public void Job13_TheFullVersionCannotBeBoughtAndStaysLocked()
	{
		StartLab("sandbox_lab");
		Assert.True(Logged("HAS FULL VERSION: False"));
		Assert.Equal(8, Locks("fireguns"));
		Assert.True(PlacedGunOnWall());
		Assert.True(Placed(PlacementGrid.GUN)[0].transform.Find("goldBack").gameObject.activeSelf);
		Click("Canvas/b_menu");
		Click("Canvas/doors_holder/doors_mobile/doorLeft/mainMenuButtons/buy_full");
		Frames(5);
		Assert.True(Logged("Purchase failed: full_version"));
		Assert.False(IAPManager.HasFullVersion());
		Assert.True(LockWeaponForMobile.isLock);
		Assert.Equal(8, Locks("fireguns"));
		Assert.True(Placed(PlacementGrid.GUN)[0].transform.Find("goldBack").gameObject.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void Job14_WithNoStartsLeftALockedWeaponOpensTheDialog()
	{
		StartLab("sandbox_lab");
		Assert.True(PlacedGunOnWall());
		Click(Panel + "b_StartGame");
		Assert.False(Find(Dialog + "/adsHolder/ads").GetComponent<Button>().interactable);
		Assert.Equal(Game.BUILD_MODE, Game.state);
		Click(Dialog + "/playHolder/play");  // play without the locked weapons
		Frames(60);
		Assert.Null(EngineHost.Find(Dialog));
		Assert.Empty(Placed(PlacementGrid.GUN));
		Assert.Equal(Game.PLAY_MODE, Game.state);
		AssertNoErrors();
	}

	// ---- rules

	[Fact]
	public void Money_ASaleRefundsThePriceSoTheWeaponCanBeBoughtAgain()
	{
		StartLab("story_lab");
		Click(Panel + "explosives/b_mine");
		Click(Panel + "b_fireguns");  // the mine in hand is sold on a tab change
		Assert.Equal(75, PlayerMoney.GetDollars());
		Click(Panel + "b_meleeweapons"); Click(Panel + "b_other"); Click(Panel + "b_other2"); Click(Panel + "b_exposives");
		Click(Panel + "explosives/b_mine");
		Place(0, -4);
		Assert.Equal(0, PlayerMoney.GetDollars());
		Click(Panel + "explosives/b_mine");  // no money: nothing bought
		Assert.Single(Grid().GetObjects());
		Mouse(0.1f, -4); RightClick();  // the placed mine is sold
		Assert.Empty(Grid().GetObjects());
		Assert.Equal(75, PlayerMoney.GetDollars());
		AssertNoErrors();
	}

	[Fact]
	public void StartLimit_OnlyARoundWithALockedWeaponSpendsAStart()
	{
		Frames(5);
		PlayerPrefs.SetInt("countStarts", 1);
		Click("Canvas/sandbox_lab"); Frames(30);
		string count = "GameBackground/countStarts/count";
		Click(Panel + "b_StartGame"); Frames(90);  // nothing locked: free
		Assert.Equal(Game.PLAY_MODE, Game.state);
		Assert.Equal("1", Find(count).GetComponent<TextMesh>().text);
		Click("Canvas/IngameGUI/b_stop"); Frames(150);
		Assert.Equal(Game.BUILD_MODE, Game.state);

		Assert.True(PlacedGunOnWall());
		Click(Panel + "b_StartGame"); Frames(90);  // the last start is spent, the gun stays
		Assert.Equal(Game.PLAY_MODE, Game.state);
		Assert.Equal("0", Find(count).GetComponent<TextMesh>().text);
		Assert.Single(Placed(PlacementGrid.GUN));
		Assert.Null(EngineHost.Find(Dialog));
		Click("Canvas/IngameGUI/b_stop"); Frames(150);

		Click(Panel + "b_StartGame"); Frames(5);  // none left: the dialog, no round
		Assert.NotNull(EngineHost.Find(Dialog));
		Assert.Equal(Game.BUILD_MODE, Game.state);
		AssertNoErrors();
	}

	[Fact]
	public void Store_AnswersEveryPurchaseFromTheDialogAsUnpaid()
	{
		StartLab("sandbox_lab");
		Assert.True(PlacedGunOnWall());
		Click(Panel + "b_StartGame");
		Click(Dialog + "/buyHolder/buy");
		Click(Dialog + "/buyHolder/buy");  // a failed purchase is not left in progress
		Assert.Equal(2, EngineHost.Log.Count(l => l.Contains("Purchase failed: full_version")));
		Assert.False(IAPManager.HasFullVersion());
		Assert.NotNull(EngineHost.Find(Dialog));
		Assert.Equal(8, Locks("fireguns"));
		Assert.Single(Placed(PlacementGrid.GUN));
		AssertNoErrors();
	}

	[Fact]
	public void Grid_RefusesAWeaponOutsideItsZones()
	{
		StartLab("sandbox_lab");
		Click(Panel + "b_fireguns");
		Click(Panel + "fireguns/b_gun");
		Place(0, -1);  // a wall weapon in the centre
		Click(Panel + "b_meleeweapons");
		Click(Panel + "meleeweapons/b_saw");
		Place(0, 1.8f);  // a centre weapon on the red centre zone
		Click(Panel + "b_other"); Click(Panel + "b_other2"); Click(Panel + "b_exposives");
		Click(Panel + "explosives/b_mine");
		Place(-8.8f, 0);  // a floor weapon on the wall
		Assert.Equal(3, EngineHost.Sounds.Count(x => x == "UISounds: oneshot:no_place_weapon"));
		Assert.Equal(GridElement.BUILDING_MOVING, Grid().GetObjects().Single().GetComponent<GridElement>().GetState());
		Assert.Empty(Placed(PlacementGrid.GUN).Concat(Placed(PlacementGrid.SAW)).Concat(Placed(PlacementGrid.MINE)));
		AssertNoErrors();
	}

	/// A weapon moved from a block side to the wall stays through the scene load: the round runs and it fires.
	[Fact]
	public void Block_AWeaponMovedOffASideStaysForTheRound()
	{
		StartLab("sandbox_lab");
		PlaceBlockThenOpenFireguns();
		Click(Panel + "fireguns/b_crossbow");
		Place(-3.25f, -0.5f);
		Click(Panel + "b_meleeweapons");  // the copy in hand is sold
		Mouse(-3, -0.5f); Press(); Release();  // picked up from the side
		Place(-8.5f, -1);
		Click(Panel + "b_StartGame"); Frames(150);
		Assert.Equal(Game.PLAY_MODE, Game.state);
		BaseWeapon bow = Find("crossbow(Clone)").GetComponent<BaseWeapon>();
		Assert.True(bow.m_ammo < bow.m_maxAmmo);
		AssertNoErrors();
	}

	/// A block side takes one weapon; the block sells with the weapons on its sides, even one bought before it.
	[Fact]
	public void Block_ASideTakesOneWeaponAndSellsWithTheBlock()
	{
		StartLab("sandbox_lab");
		Click(Panel + "b_fireguns");
		Click(Panel + "fireguns/b_crossbow");
		Place(-8.5f, -1);
		Click(Panel + "b_meleeweapons");  // the copy in hand is sold
		PlaceBlockThenOpenFireguns();
		Mouse(-8.7f, -1); Press(); Release();  // the crossbow goes to the block's right side
		Place(-3.25f, -0.5f);
		Click(Panel + "fireguns/b_crossbow");
		Place(-3.25f, -0.5f);  // refused: the side is taken
		Assert.Single(Placed(PlacementGrid.CROSSBOW));
		Click(Panel + "b_meleeweapons");
		Mouse(-5, 0); RightClick();
		Assert.Empty(Grid().GetObjects());
		AssertNoErrors();
	}

	[Fact]
	public void Counters_ALimitedWeaponCountsDownAndItsButtonClosesAtZero()
	{
		StartLab("sandbox_lab");
		string hook = Panel + "meleeweapons/b_hook";
		Click(Panel + "b_meleeweapons");
		Click(hook);
		Assert.Equal("2", Text(hook + "/count/text"));
		Place(-6, 0);
		Place(-3, 0);  // the third hook is in hand: none left
		Assert.Equal("0", Text(hook + "/count/text"));
		Assert.False(Find(hook).GetComponent<Button>().interactable);
		RightClick();  // selling it gives one back
		Assert.Equal("1", Text(hook + "/count/text"));
		Assert.True(Find(hook).GetComponent<Button>().interactable);
		Assert.Equal(2, Placed(PlacementGrid.HOOK).Length);
		AssertNoErrors();
	}
}
