using System.Collections.Generic;
using System.Linq;
using EngineStandIn;
using UnityEngine;
using Xunit;

public class CombatTests : Play
{
	[Fact]
	public void ShotsHitForScoreRunOutAndPickedUpWeaponsFireInOrderClearOfTheirPlane()
	{
		TeamWar();
		Park(A, -100, 100, 180);
		Park(B, -100, 40, 180);
		FireA();
		Wait(0.5f);
		// From 100 each, one hit takes 20: B's health and its score drop to 80, and the shooter's
		// score rises by the same 20 to 120.
		Assert.Equal(80, Health(B));
		Assert.Equal(80, Globals.score[1][0]);
		Assert.Equal(120, Globals.score[0][0]);

		Park(B, 155, 100, 180);
		// The first shot plus 24 in this loop make 25, each 0.55 s apart, and the 26th below adds
		// no sound, so the ammo runs out after 25 shots.
		for (int i = 1; i < 25; i++)
		{
			Wait(0.55f);
			FireA();
		}
		Wait(0.55f);
		FireA();
		Assert.Equal(25, Log().Count(l => l == "sound: BULLET"));

		Park(A, -155, 100, 180);
		// Enumerable.Range(2, 11) gives the eleven types 2 to 12, which are picked up in this
		// order and must come out in the same order.
		WeponType[] types = Enumerable.Range(2, 11).Select(t => (WeponType)t).ToArray();
		foreach (WeponType type in types)
			Give(A, CollectibleType.Wepon, type);
		ClearPickups();
		// Away from the edge, so that no shot wraps over to B's side.
		Park(A, -100, 100, 180);
		foreach (WeponType type in types)
		{
			Wait(0.55f);
			FireA();
			Assert.NotEmpty(Shots(type.ToString(), A));
		}
		Wait(1);
		// After all eleven shots A still has 100, so none of its own shots hit it.
		Assert.Equal(100, Health(A));
	}

	[Fact]
	public void TakenPickupRespawnsAndAnUntakenOneRespawnsAfterTenSeconds()
	{
		TeamWar();
		Give(A, CollectibleType.Shield);
		Assert.Contains("sound: POWERUP_COLLECT", Log());
		Host.Frames(1);
		// One frame after the pickup is taken, exactly one new pickup stands. After 10.1 s
		// untouched it is gone and another has spawned.
		GameObject next = Assert.Single(Pickups());
		Wait(10.1f);
		Assert.False(next);
		Assert.Single(Pickups());
		Assert.Contains("sound: POWERUP_SPAWN", Log());
	}

	[Fact]
	public void BotTakesAnEnemyAheadAsItsTargetSteersToItAndFires()
	{
		ToMenu();
		Press("Team War");
		Press("<", 1);
		Press("<", 2);
		Press("Play");
		Park(Plane(0, 0), 155, 100, 0);
		Click("Start");
		Player bot = Plane(1, 0);
		Park(bot, -155, 100, 180);
		ClearPickups();
		Globals.bAirplaneCollision = false;
		Wait(10.2f);
		// With no enemy ahead for 10.2 s, the bot keeps its heading of 180.
		Assert.Equal(180, bot.myTransform.eulerAngles.y, 1);
		Park(bot, 0, -100, 0);
		Park(Plane(0, 0), 30, 20, 90);
		// From (0, -100) facing 0, the other plane at (30, 20) lies at an offset of (30, 120),
		// about 14 degrees to the right. The bot's heading should turn into the 2 to 60 range.
		Wait(0.5f);
		Assert.InRange(bot.myTransform.eulerAngles.y, 2, 60);
		Wait(0.5f);
		Assert.Contains("sound: BULLET", Log());
	}

	[Fact]
	public void HealthBarShowsOnAHitEasesToTheNewHealthAndHides()
	{
		TeamWar();
		Assert.False(Drawn("HealthBar"));
		C.TakeDamage(40);
		Host.Frames(6);
		Assert.True(Drawn("HealthBar"));
		Mesh bar = Named("HealthBar").Single(o => o.transform.parent == C.myTransform).GetComponent<MeshFilter>().mesh;
		// Six frames after the hit the bar's edge is still partway. By 1.5 s later it has settled
		// near 0.1, and after another 1.5 s the bar is hidden.
		Assert.InRange(bar.vertices[2].x, 0.15f, 0.45f);
		Wait(1.5f);
		Assert.InRange(bar.vertices[2].x, 0.09f, 0.11f);
		Wait(1.5f);
		Assert.False(Drawn("HealthBar"));
	}

	[Fact]
	public void CollidingPlanesEachLoseFiveOnlyWhenCollisionsAreOn()
	{
		TeamWar();
		Park(C, -155, 40, 0);
		Wait(0.5f);
		Assert.Equal(100, Health(C));
		Globals.bAirplaneCollision = true;
		Vector3 ahead = A.myTransform.position + A.myTransform.forward * 60;
		Park(C, ahead.x, ahead.z, 0);
		Wait(0.5f);
		// One collision costs each plane 5 of health and the first two score entries 5 each. It
		// plays one collision sound per plane.
		Assert.Equal(new[] { 95, 95 }, new[] { Health(A), Health(C) });
		Assert.Equal(new[] { 95, 95 }, Globals.score[0].Take(2));
		Assert.Equal(2, Log().Count(l => l == "sound: PLANE_COLLISION"));
	}

	[Fact]
	public void HitsFollowTheShieldInvincibilityCapFriendlyFireAndGraceRules()
	{
		TeamWar();
		Park(A, -100, 100, 180);
		FireA();
		Wepon shot = Shots("NORMAL", A)[0];
		C.TakeDamageFromWepon(shot);
		B.TakeDamageFromWepon(shot);
		// With friendly fire off, C keeps 100 while B loses 10, and 10 points move from B's score
		// to the shooter's (110 and 90).
		Assert.Equal(new[] { 100, 90 }, new[] { Health(C), Health(B) });
		Assert.Equal(new[] { 110, 90 }, new[] { Globals.score[0][0], Globals.score[1][0] });

		Globals.bFriendlyFire = true;
		A.TakeDamageFromWepon(shot);
		Assert.Equal(100, Health(A));
		// C at 5 can only lose 5 to a 10-point shot. So the shooter's score rises by 5 to 115, and
		// C's entry falls to 0.
		C.TakeDamage(95);
		C.TakeDamageFromWepon(shot);
		Assert.Equal(0, Health(C));
		Assert.Equal(new[] { 115, 0 }, Globals.score[0].Take(2));

		// The shield takes the first hit and is gone a frame later; invincibility takes the
		// second, so B stays at 90.
		B.SetupShield();
		B.SetupInvincible();
		Assert.Equal(0, B.TakeDamage(30));
		Host.Frames(1);
		Assert.Empty(Named("Shield"));
		Assert.Equal(0, B.TakeDamage(30));
		Assert.Equal(90, Health(B));

		// Just after firing, the shot could not hurt A even with friendly fire on. After 0.6 s
		// more, the same shot takes 10 from it.
		Wait(0.6f);
		A.TakeDamageFromWepon(shot);
		Assert.Equal(90, Health(A));
	}

	[Fact]
	public void AVolleyNeverBreaksItselfAndAMissileBreaksOnTheSecondBullet()
	{
		TeamWar();
		Give(A, CollectibleType.Wepon, WeponType.CURVE_COMBO_DUAL);
		Give(B, CollectibleType.Wepon, WeponType.CURVE);
		ClearPickups();
		Park(A, -100, 100, 180);
		FireA();
		Wait(1.5f);
		Assert.Single(Shots("CURVE_COMBO", A));
		Assert.Single(Shots("CURVE_COMBO_DUAL", A));

		FireB();
		FireA();
		Host.Frames(1);
		Wepon missile = Shots("CURVE", B)[0];
		List<Wepon> bullets = Shots("NORMAL", A);
		// The first bullet moved onto the missile is used up while the missile stays. The second
		// one breaks it.
		bullets[0].transform.position = missile.transform.position;
		Host.Frames(2);
		Assert.True(missile);
		Assert.False(bullets[0]);
		bullets[1].transform.position = missile.transform.position;
		Host.Frames(2);
		Assert.False(missile);
	}

	[Fact]
	public void EachPickupKindHasItsEffect()
	{
		TeamWar();
		A.TakeDamage(70);
		Give(A, CollectibleType.FirstAid);
		// 70 damage leaves 30. Each first aid adds 40: health goes 30 to 70, then stops at 100,
		// while the score goes on to 110. A bomb then takes 20 from both.
		Assert.Equal(new[] { 70, 70 }, new[] { Health(A), Globals.score[0][0] });
		Give(A, CollectibleType.FirstAid);
		Assert.Equal(new[] { 100, 110 }, new[] { Health(A), Globals.score[0][0] });
		Give(A, CollectibleType.Bomb);
		Assert.Equal(new[] { 80, 90 }, new[] { Health(A), Globals.score[0][0] });

		Give(A, CollectibleType.Shield);
		Give(A, CollectibleType.Invincible);
		Assert.Single(Named("Shield"));
		Assert.Single(Named("Invincible Effect"));
		Assert.Equal(0, A.TakeDamage(50));
		Assert.Equal(0, A.TakeDamage(50));
		Assert.Equal(130, Speed(A), 0);
		Wait(5);
		Assert.Empty(Named("Invincible Effect"));
		Assert.Equal(30, A.TakeDamage(30));

		Give(C, CollectibleType.SpeedUp);
		Assert.Equal(150, Speed(C), 0);
		Give(C, CollectibleType.SpeedDown);
		Assert.Equal(50, Speed(C), 0);
		Give(B, CollectibleType.Jammer);
		Assert.Equal(0, Speed(B), 0);
		Wait(3);
		// Normal speed is 100 units a second. B returns to it 3 s after the jammer had stopped it.
		Assert.Equal(100, Speed(B), 0);

		Give(B, CollectibleType.MachineGun);
		Assert.Single(Shots("DUAL_NORMAL", B));
		Give(B, CollectibleType.Wepon, WeponType.WAVE);
		Wait(0.5f);
		FireB();
		Assert.Single(Shots("WAVE", B));
		Assert.Empty(Shots("NORMAL", B));
	}

	// Units a second along the plane's heading, measured near the middle so that it cannot wrap.
	static float Speed(Player p)
	{
		// Starting from z = 0 on a heading of 0 or 180, the distance along z over 0.25 s is scaled
		// to a second; for example, 25 units gives 100.
		p.myTransform.position = new Vector3(p.myTransform.position.x, 0, 0);
		Wait(0.25f);
		return Mathf.Abs(p.myTransform.position.z) / 0.25f;
	}
}
