/*
 * Checks Health's damage, lure and per-frame clamping, and HUDFPS's text, colour and
 * self-disabling, on objects built with Program.Make and driven by PlayerLoop.Step. Character
 * steps one frame so Health has started before any damage, and the HUD tests step until the update
 * interval has passed before reading guiText.
 */
using UnityEngine;
using Xunit;

public class HealthAndHudTests : LevelTest
{
	static Health Character ()
	{
		Health health = Program.Make("Character", new Vector3()).AddComponent<Health>();
		// After this step the asserts start from 100 health and 100 mental.
		Steps(1);
		return health;
	}

	[Fact]
	public void DamageKillsAtExactlyTheRemainingHealth ()
	{
		Health health = Character();
		health.TakeDamage(90);
		Assert.Equal(10, health.GetHealt());
		Assert.False(health.GetDead());
		health.TakeDamage(10);
		Assert.Equal(0, health.GetHealt());
		Assert.True(health.GetDead());
	}

	[Fact]
	public void MentalDamageLuresAtZeroOnlyWhenItCan ()
	{
		Health stubborn = Character();
		Health willing = Character();
		willing.CanBeLured = true;
		willing.TakeMentalDamage(40);
		Assert.Equal(60, willing.GetMental());
		Assert.False(willing.GetLured());
		stubborn.TakeMentalDamage(100);
		willing.TakeMentalDamage(60);
		Assert.Equal(0, stubborn.GetMental());
		Assert.False(stubborn.GetLured());
		Assert.True(willing.GetLured());
	}

	[Fact]
	public void UpdateRefillsWhenInvincibleAndOtherwiseClampsAndKills ()
	{
		Health health = Character();
		health.Invincible = true;
		health.TakeDamage(100);
		Steps(1);
		Assert.Equal(100, health.CurrentHealth);
		Assert.False(health.Dead);

		health.Invincible = false;
		health.CurrentHealth = 150;
		health.CurrentMental = 150;
		Steps(1);
		Assert.Equal(100, health.CurrentHealth);
		Assert.Equal(100, health.CurrentMental);

		health.CurrentHealth = -5;
		Steps(1);
		Assert.Equal(0, health.CurrentHealth);
		Assert.True(health.Dead);
	}

	static HUDFPS Hud (Health target)
	{
		GameObject hud = Program.Make("HUD", new Vector3());
		hud.AddComponent<GUIText>();
		HUDFPS fps = hud.AddComponent<HUDFPS>();
		fps.TargetHealt = target;
		return fps;
	}

	[Fact]
	public void HudShowsFpsHealthLureAndHelpAfterTheInterval ()
	{
		Health target = Character();
		target.TakeDamage(20);
		target.TakeMentalDamage(30);
		HUDFPS fps = Hud(target);
		fps.helptxt.Add("Tab: target the nearest");
		// Fifteen frames of 1/32 s are 0.46875 s, short of the interval, so there is no text yet;
		// the sixteenth makes 0.5 s, and 16 frames in 0.5 s read 32.00 FPS.
		for (int i = 0; i < 15; i++)
			PlayerLoop.Step(1 / 32f);
		Assert.Null(fps.guiText.text);
		PlayerLoop.Step(1 / 32f);
		Assert.Equal("32.00 FPS\nTarget Healt 80\nCurrent lure (30/100) \nTab: target the nearest\n", fps.guiText.text);
		Assert.Equal(Color.green, fps.guiText.material.color);
	}

	[Theory]
	[InlineData(1 / 8f, "red")]
	[InlineData(1 / 16f, "yellow")]
	public void HudTurnsRedBelowTenFpsAndYellowBelowThirty (float deltaTime, string colour)
	{
		HUDFPS fps = Hud(Character());
		// The frame rate follows from the step: 1/8 s gives 8 FPS, below 10, and 1/16 s gives 16,
		// below 30 but not below 10.
		for (float t = 0; t < fps.updateInterval; t += deltaTime)
			PlayerLoop.Step(deltaTime);
		Assert.Equal(colour == "red" ? Color.red : Color.yellow, fps.guiText.material.color);
	}

	[Fact]
	public void HudWithoutGuiTextDisablesItself ()
	{
		// With no GUIText on the object, one step is enough for HUDFPS to turn itself off.
		HUDFPS fps = Program.Make("HUD", new Vector3()).AddComponent<HUDFPS>();
		Steps(1);
		Assert.False(fps.enabled);
	}
}
