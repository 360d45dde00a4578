using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Job 6: each weapon's own action in a sandbox round. The ragdoll drops from the door (0, 1.8) straight to the floor.
public class WeaponTests : GameTest
{
	const string Gui = "Canvas/BuildingGUI_mobile/";

	static void Sandbox() { Click("Canvas/sandbox_lab"); Frames(30); }

	/// Opens the weapon's tab through the category buttons, takes the weapon and drops it at world point x, y.
	static void Place(string tab, string button, float x, float y)
	{
		string[] categories = { "b_exposives", "b_fireguns", "b_meleeweapons", "b_other", "b_other2" };
		for (int i = 0; i < 6 && !Find(Gui + tab).activeInHierarchy; i++)
			Click(Gui + categories.First(c => Find(Gui + c).activeInHierarchy));
		Click(Gui + tab + "/" + button);
		Drop(x, y);
	}

	static void Drop(float x, float y)
	{
		Mouse(x + 0.3f, y + 0.3f);
		Mouse(x, y);
		Frames(2);
		Press();
		Frames(1);
		Release();
		Frames(2);
	}

	/// Starts the round; a locked weapon needs a free start, which the test's own ad gives.
	static void StartRound(int frames)
	{
		Click(Gui + "b_StartGame");
		if (EngineHost.Find("Canvas/end_starts_dialog(Clone)") != null)
		{
			Heyzap.HZInterstitialAd.StandInSupplyAd();
			Click("Canvas/end_starts_dialog(Clone)/adsHolder/ads");
			Click(Gui + "b_StartGame");
		}
		Frames(frames);
	}

	static T Weapon<T>() where T : BaseWeapon
	{
		T w = Object.FindObjectsOfType<T>().FirstOrDefault(x => x.GetType() == typeof(T));
		Assert.True(w != null, "no " + typeof(T).Name + " in the round");
		return w;
	}

	static float Health() { return Object.FindObjectsOfType<RagdollPart>().Sum(p => p.GetHealth()); }

	static void AssertFired(BaseWeapon w, string what) { Assert.True(w.m_ammo < w.m_maxAmmo, what + " spent no ammo"); }

	[Fact]
	public void AimedWeaponsShootTheRagdoll()
	{
		Sandbox();
		Place("fireguns", "b_crossbow", 8.5f, -1f);  // the right wall's weapons are mirrored
		Place("fireguns", "b_minigun", -8.5f, -3f);
		Place("fireguns", "b_icegun", -3f, -3f);
		Place("fireguns", "b_acid", 8.5f, -3.2f);
		Place("explosives", "b_rocket", 8.5f, -2.1f);
		float before = Health();
		StartRound(150);

		AssertFired(Weapon<Crossbow>(), "crossbow");
		AssertFired(Weapon<BaseWeapon>(), "minigun");
		AssertFired(Weapon<icegun>(), "ice gun");
		AssertFired(Weapon<Poison>(), "acid gun");
		AssertFired(Weapon<Rocket>(), "rocket launcher");
		Assert.True(Health() < before);
		AssertNoErrors();
	}

	/// A shotgun on the left wall and a minigun on the right push the ragdoll about on the floor; it comes to rest between
	/// them, and both spend all their ammo on it.
	[Fact]
	public void PushedRagdollComesToRestInReach()
	{
		Sandbox();
		Place("fireguns", "b_shotgun", -8.5f, -1.5f);
		Place("fireguns", "b_minigun", 8.5f, -1.5f);
		StartRound(900);

		Assert.All(Object.FindObjectsOfType<BaseWeapon>(), w => Assert.Equal(0, w.m_ammo));
		Assert.All(Object.FindObjectsOfType<RagdollPart>(), p => Assert.True(Mathf.Abs(p.transform.position.x) < 1f && Mathf.Abs(p.rigidbody.velocity.x) < 0.01f, p.name + p.transform.position + p.rigidbody.velocity));
		AssertNoErrors();
	}

	/// A rocket launcher mirrored on the right wall shoots its rockets along its barrel, at the ragdoll.
	[Fact]
	public void MirroredRocketLauncherHitsTheRagdoll()
	{
		Sandbox();
		Place("explosives", "b_rocket", 8.5f, -1.5f);
		float before = Health();
		StartRound(300);

		Assert.True(Health() < before);
		AssertNoErrors();
	}

	/// A gun high on the left wall shoots the hand nearest to it dead, then spends its last shots on a live part.
	[Fact]
	public void GunTurnsFromADeadPartToALiveOne()
	{
		Sandbox();
		Place("fireguns", "b_gun", -8.5f, 1.5f);
		StartRound(300);

		RagdollPart[] parts = Object.FindObjectsOfType<RagdollPart>();
		Assert.Equal(0, Weapon<BaseWeapon>().m_ammo);
		Assert.Contains(parts, p => p.isDead);
		Assert.All(parts, p => Assert.True(p.GetHealth() >= 0f, p.name + " shot after its death: " + p.GetHealth()));
		AssertNoErrors();
	}

	/// The ragdoll comes out of the left wall's teleport flying; bolts shot at it miss and stick in the roof and the right
	/// wall, each pointing into its wall, the way it flew.
	[Fact]
	public void MissedBoltSticksPointingIntoTheWall()
	{
		Sandbox();
		Place("fireguns", "b_crossbow", -8.5f, -2f);
		Place("other", "b_teleport", 0f, -3.8f);
		Drop(-8.5f, 1.5f);
		StartRound(600);

		Transform[] stuck = Object.FindObjectsOfType<BoltCollision>().Where(b => b.transform.parent == null).Select(b => b.transform).ToArray();
		Assert.Contains(stuck, b => b.position.x > 9f);
		Assert.All(stuck, b =>
		{
			Vector3 into = Mathf.Abs(b.position.x) > 9f ? new Vector3(Mathf.Sign(b.position.x), 0f) : new Vector3(0f, Mathf.Sign(b.position.y));
			Assert.True(Vector3.Dot(b.right, into) > 0.01f, b.position + " at " + b.eulerAngles.z);
		});
		AssertNoErrors();
	}

	/// A trap set under the door catches the falling ragdoll.
	[Theory]
	[InlineData("meleeweapons", "b_axe", typeof(AxeHolder))]
	[InlineData("meleeweapons", "b_hook", typeof(BaseWeapon))]
	[InlineData("meleeweapons", "b_saw", typeof(Saw))]
	[InlineData("explosives", "b_blackhole", typeof(Blackhole))]
	[InlineData("other_2", "b_waterPool", typeof(WaterPool))]
	public void TrapsCatchTheFallingRagdoll(string tab, string button, System.Type type)
	{
		Sandbox();
		Place(tab, button, 0f, -3f);
		StartRound(300);

		BaseWeapon trap = Object.FindObjectsOfType<BaseWeapon>().Single(w => w.GetType() == type );
		if (trap is Blackhole)
			Assert.Contains(EngineHost.Sounds, s => s.StartsWith("blackhole(Clone)") && s.Contains("blackhole_start"));
		else
			AssertFired(trap, button);
		AssertNoErrors();
	}

	/// The field charges a second into the round: a crossbow knocks the ragdoll into it, the specks show, and the ragdoll's
	/// parts are weightless: none falls.
	[Fact]
	public void ZeroGravityFieldStopsTheRagdollFalling()
	{
		Sandbox();
		Place("fireguns", "b_crossbow", -8.5f, -3.5f);
		Place("other_2", "b_zeroGravity", 2f, -3.2f);
		Assert.False(Find("ZeroGEffect/specks").activeSelf);
		StartRound(300);

		AssertFired(Weapon<ZeroGravity>(), "zero gravity");
		Assert.True(Find("ZeroGEffect/specks").activeSelf);
		Assert.All(Object.FindObjectsOfType<RagdollPart>(), p => Assert.True(p.rigidbody.gravityScale == 0f && p.rigidbody.velocity.y >= 0f));
		AssertNoErrors();
	}

	/// The ragdoll drops to the floor; a crossbow, a spring under the door and the barrel's rocket throw it about, and it
	/// stays in the room, its parts together.
	[Fact]
	public void HitRagdollStaysWholeInTheRoom()
	{
		Sandbox();
		Place("fireguns", "b_crossbow", -8.5f, -3.5f);
		Place("other", "b_spring", -0.3f, -4.3f);
		Place("explosives", "b_barrel", 2f, -3f);
		BaseWeapon[] weapons = { Weapon<Crossbow>(), Weapon<BaseWeapon>(), Weapon<BarrelHolder>() };
		StartRound(600);

		Assert.All(weapons, w => AssertFired(w, w.name));
		Vector3 body = Game.instance.GetRagdoll().GetPos();
		Assert.All(Object.FindObjectsOfType<RagdollPart>(), p =>
		{
			Vector3 at = p.transform.position;
			Assert.True(Mathf.Abs(at.x) < 9.6f && at.y > -4.55f && at.y < 4.05f && Vector3.Distance(at, body) < 1.5f, p.name + " at " + at);
		});
		AssertNoErrors();
	}

	/// The bug leaves its door, away from the ragdoll, jumps about the room and bites; its jump starts at most once a second,
	/// each bite sounds as a bite, its last bite kills it with the death sound, and it stays where it burst.
	[Fact]
	public void BugMonsterJumpsToTheRagdollAndBites()
	{
		Sandbox();
		Place("other", "b_monstro", 4f, -3.5f);
		StartRound(300);

		Monstro monster = Weapon<Monstro>();
		AssertFired(monster, "bug monster");
		int i = 0;
		for (; i < 1800 && monster.m_ammo > 0; i++)
			Frames(1);
		Assert.InRange(monster.transform.Find("Bugs/bug").GetComponent<Animator>().played.Count(a => a == "jump"), 1, (300 + i) / 30 + 1);
		string[] bites = Enumerable.Repeat("monstro(Clone): oneshot:bug_attack", monster.m_maxAmmo - 1).Append("monstro(Clone): oneshot:monster_die").ToArray();
		Assert.Equal(bites, EngineHost.Sounds.Where(s => s.Contains("bug_attack") || s.Contains("monster_die")));
		Vector3 burst = monster.transform.Find("Bugs").position;
		Frames(60);
		Assert.Equal(burst, monster.transform.Find("Bugs").position);
		AssertNoErrors();
	}

	/// A bug bitten to death in a black hole's pull leaves the pull weightless; the next round it still drops from its door
	/// and bites.
	[Fact]
	public void BugMonsterBitesAgainAfterABlackHoleRound()
	{
		Sandbox();
		Place("explosives", "b_blackhole", 0f, -2.4f);
		Place("other", "b_monstro", 4f, -3.5f);
		Place("other", "b_monstro", -4f, -3.5f);
		StartRound(600);
		Click("Canvas/IngameGUI/b_stop");
		Frames(120);
		StartRound(300);

		Assert.All(Object.FindObjectsOfType<Monstro>(), m => AssertFired(m, "bug monster"));
		AssertNoErrors();
	}

	/// The bug's second round takes each of its burst parts once, so each gets one push when it bursts.
	[Fact]
	public void BugMonsterBurstsEachPartOnceInASecondRound()
	{
		Sandbox();
		Place("other", "b_monstro", 4f, -3.5f);
		StartRound(30);
		Click("Canvas/IngameGUI/b_stop");
		Frames(120);
		StartRound(30);

		Monstro monster = Weapon<Monstro>();
		Transform boom = monster.transform.Find("Bugs/boom");
		List<Rigidbody2D> parts = (List<Rigidbody2D>)typeof(Monstro).GetField("m_boomParts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monster);
		Assert.Equal(Enumerable.Range(0, boom.childCount).Select(c => boom.GetChild(c).GetComponent<Rigidbody2D>()), parts);
		AssertNoErrors();
	}

	/// The barrel's rocket catches the part that falls on it and carries it along to the wall.
	[Fact]
	public void BarrelRocketCarriesTheCaughtPart()
	{
		Sandbox();
		Place("explosives", "b_barrel", 0f, -3f);
		StartRound(0);
		Ragdoll ragdoll = Game.instance.GetRagdoll();
		for (int i = 0; i < 90 && !ragdoll.isOnRocket; i++)
			Frames(1);
		Transform rocket = ragdoll.rocket.transform;
		Rigidbody2D part = rocket.GetComponent<HingeJoint2D>().connectedBody;
		float start = rocket.position.x;
		Frames(45);

		Assert.True(rocket.position.x > start + 3f);
		Assert.True(Vector2.Distance(part.position, rocket.position) < 0.5f);
		AssertNoErrors();
	}

	/// A pair: the second part follows the cursor after the first is set; the beam between them hits the ragdoll falling through it.
	[Theory]
	[InlineData("fireguns", "b_minilaser", typeof(MiniLaser))]
	[InlineData("other", "b_lightning", typeof(Tesla))]
	public void BeamBetweenAPairHitsTheRagdoll(string tab, string button, System.Type type)
	{
		Sandbox();
		Place(tab, button, -8.5f, -3f);
		Drop(8.5f, -3f);
		float before = Health();
		StartRound(150);

		BaseWeapon[] pair = Object.FindObjectsOfType<BaseWeapon>().Where(w => w.GetType() == type).ToArray();
		Assert.Equal(2, pair.Length);
		Assert.Contains(pair, w => w.m_ammo < w.m_maxAmmo);
		Assert.True(Health() < before);
		AssertNoErrors();
	}

	/// The ragdoll falls into a floor teleport and comes out in front of its pair on the left wall, in the room and whole.
	[Fact]
	public void TeleportCarriesTheRagdollToItsPair()
	{
		Sandbox();
		Place("other", "b_teleport", 0f, -3.8f);
		Drop(-8.5f, 1f);
		StartRound(0);
		RagdollPart[] parts = Object.FindObjectsOfType<RagdollPart>();
		for (int i = 0; i < 60 && parts[0].transform.position.x > -6f; i++)
			Frames(1);
		Frames(1);

		Vector3 body = Game.instance.GetRagdoll().GetPos();
		Assert.All(parts, p =>
		{
			Vector3 at = p.transform.position;
			Assert.True(at.x >= -9.6f && at.x < -4f && at.y > 0f && Vector3.Distance(at, body) < 1.5f, p.name + " at " + at);
		});
		AssertNoErrors();
	}

	/// The ragdoll drops through the floor teleport to the one high on the right wall and lands below it; a bolt shot at it
	/// there enters the floor teleport on its way and comes out of the wall one, falling.
	[Fact]
	public void TeleportSendsABoltToItsPair()
	{
		Sandbox();
		Place("fireguns", "b_crossbow", -8.5f, -3.5f);
		Place("other", "b_teleport", 0f, -4f);
		Drop(8.5f, 2f);
		StartRound(0);
		bool fell = false;
		for (int i = 0; i < 300 && !fell; i++)
		{
			Frames(1);
			fell = Object.FindObjectsOfType<Rigidbody2D>().Any(b => b.GetComponent<BulletStat>() && b.position.x > 8f
				&& b.velocity.y < -Mathf.Abs(b.velocity.x));
		}

		Assert.True(fell);
		AssertNoErrors();
	}

	[Fact]
	public void DiscoRaysEndOnTheWalls()
	{
		Sandbox();
		Place("other_2", "b_discoBall", 0f, 3f);
		StartRound(60);

		Vector3[] ends = Object.FindObjectsOfType<BlackholeRay>().Select(r => r.transform.Find("part_holder").position).ToArray();
		Assert.Equal(2, ends.Length);
		Assert.True(Vector3.Distance(ends[0], ends[1]) > 10f, ends[0] + " " + ends[1]);
		AssertNoErrors();
	}

	class BlockSides : BaseAchievement { public static int Get() { return (int)GetProgress(103, "sides"); } }

	/// The ragdoll lands half on a block: it rests on top, and the top and right side sensors count it.
	[Fact]
	public void BlockHoldsTheRagdollAndSensesItsSides()
	{
		Sandbox();
		Place("other", "b_block", -1f, -2.5f);
		StartRound(90);

		Assert.Contains(Object.FindObjectsOfType<RagdollPart>(), p => p.transform.position.y > -1.5f);
		Assert.Equal(4 | 8, BlockSides.Get() & (4 | 8));
		AssertNoErrors();
	}
}
