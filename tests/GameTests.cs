/*
 * Drives the game through the example host. The constructor calls Program.Start, which reloads
 * level 0 and rebuilds the whole scene. Each test then steps Engine.Frame with held key names and
 * checks objects, sliders and animator states. The scene, the clock and the host's fields are
 * shared statics, so the assembly attribute turns off parallel runs. Time.time carries over
 * between tests, but Load resets the level start, so timeSinceLevelLoad starts at 0 in each test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	readonly GameObject playerObject;
	readonly Player player;

	public GameTests()
	{
		Program.Start();
		playerObject = GameObject.FindWithTag("Player");
		player = playerObject.GetComponent<Player>();
	}

	static void Run(int frames, params string[] keys)
	{
		for (int frame = 0; frame < frames; frame++) Engine.Frame(keys);
	}

	/// <summary>
	/// Checks the condition before each frame, so it returns 0 when the condition already holds. It
	/// fails after 5000 frames, which is 100 s of game time.
	/// </summary>
	static int RunUntil(Func<bool> done, params string[] keys)
	{
		int frames = 0;
		for (; !done(); frames++)
		{
			Assert.True(frames < 5000, "it never happened");
			Engine.Frame(keys);
		}
		return frames;
	}

	/// <summary>
	/// Relies on GameObject's bool conversion: the null given when no active object has the tag
	/// converts to false.
	/// </summary>
	static bool Showing(string tag) => GameObject.FindWithTag(tag);

	static bool In(string state, GameObject holder) => holder.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	float DistanceTo(GameObject other) => Vector3.Distance(playerObject.transform.position, other.transform.position);

	[Fact]
	public void KeysMoveThePlayerAtItsVelocityAndALimitStopsIt()
	{
		Run(3, "left");
		Assert.Equal(-player.velocity, playerObject.GetComponent<Rigidbody>().velocity.x, 3);
		Assert.False(player.facingRight);
		Run(3, "d");
		Assert.True(player.facingRight);
		Run(500, "right");
		// The limit's inner face is at x = 20, so the 0.5 radius player's centre stops near 19.5.
		// The range allows a little slack on either side.
		Assert.InRange(playerObject.transform.position.x, 17, 19.55f);
	}

	[Fact]
	public void SpaceSwingsTheWeaponWhichHurtsAnEnemyInReachOnlyWhileAttacking()
	{
		// Instantiate copies the enemy template back into the scene 1.8 from the player. That is
		// inside the 2.0 at which the 1.5 weapon trigger meets a 0.5 radius body.
		GameObject enemyObject = (GameObject)UnityEngine.Object.Instantiate(Program.spawner.enemyPrefab, new Vector3(1.8f, 0.5f, 0), Quaternion.identity);
		Enemy enemy = enemyObject.GetComponent<Enemy>();
		enemy.healthbar = Program.spawner.enemyHealthbar;
		enemy.spawner = Program.spawner.gameObject;
		GameObject day = GameObject.FindWithTag("Day");
		Collider weapon = day.GetComponentInChildren(typeof(Damage)).GetComponent<Collider>();
		Run(2);
		Assert.False(weapon.enabled);
		Run(1, "space");
		Assert.True(In("Attack", day));
		Run(2);
		Assert.True(weapon.enabled);
		Assert.InRange(enemy.health, 10, 15);
		float health = enemy.health;
		// Attack lasts 0.5 s, or 25 frames, so the swing ends within these 30 frames, and health
		// must not change again in that time.
		Run(30);
		Assert.False(weapon.enabled);
		Assert.Equal(health, enemy.health);
	}

	[Fact]
	public void ReturnWithAFullPowerBarPlaysTheSpecialAttackAndEmptiesIt()
	{
		Run(2);
		GameObject day = GameObject.FindWithTag("Day");
		Run(1, "return");
		Assert.True(In("special_attack", day));
		Assert.Equal(0, player.specialBar);
		// Sixty frames are 1.2 s, longer than the 1 s special_attack, so the check after holding
		// enter sees Idle.
		Run(60);
		Run(2, "enter");
		Assert.True(In("Idle", day));
	}

	[Fact]
	public void DamageChargesThePowerBarByTheHealthLeftAndTheHealthSliderFollows()
	{
		Run(1);
		player.UseSpecial();
		player.ReceiveDamage(10);
		Assert.Equal(25, player.specialBar);
		player.ReceiveDamage(30);
		Assert.Equal(100, player.specialBar);
		player.UseSpecial();
		player.ReceiveDamage(10);
		Assert.Equal(40, player.specialBar);
		player.ReceiveDamage(30);
		Assert.Equal(100, player.specialBar);
		Run(1);
		// The four hits total 80 from a starting health of 100, leaving 20.
		Assert.Equal(20, player.healthSlider.value);
		Assert.Equal(100, player.powerSlider.value);
	}

	[Fact]
	public void HealthBelowZeroPlaysTheEndingAndReloadsTheLevel()
	{
		Renderer moon = player.moon.GetComponent<Renderer>(), sunscreen = player.sunscreen.GetComponent<Renderer>();
		Texture picture = player.magician.GetComponent<Renderer>().material.mainTexture;
		Run(1);
		player.ReceiveDamage(101);
		RunUntil(() => player.theEnd == 4);
		Assert.True(playerObject.transform.position.y < -2);
		float magicianY = player.magician.transform.position.y;
		Run(10);
		Assert.Equal(magicianY + 2, player.magician.transform.position.y, 3);
		RunUntil(() => player.theEnd == 6);
		Assert.Same(picture, moon.material.mainTexture);
		Run(1);
		Assert.Same(player.bright, moon.material);
		Assert.Same(player.bright, sunscreen.material);
		// Load replaces the scene, so finding a Player by tag that differs from the old object
		// shows that the reload happened.
		RunUntil(() => GameObject.FindWithTag("Player") != playerObject);
		Player fresh = GameObject.FindWithTag("Player").GetComponent<Player>();
		Assert.Equal((0, 100f), (fresh.theEnd, fresh.health));
		// Load runs at the end of a frame, after the clock has advanced, and sets the level start
		// to the current time, so timeSinceLevelLoad reads 0 right after the reload.
		Assert.True(Time.timeSinceLevelLoad < 0.01f);
	}

	[Fact]
	public void AnEnemyChasesAndHurtsThePlayerAndIsCountedAndDestroyedOnceKilled()
	{
		RunUntil(() => Showing("Enemy"));
		GameObject enemyObject = GameObject.FindWithTag("Enemy");
		Enemy enemy = enemyObject.GetComponent<Enemy>();
		float distance = DistanceTo(enemyObject);
		Run(100);
		Assert.True(DistanceTo(enemyObject) < distance - 1);
		RunUntil(() => player.health < 100);
		Assert.True(DistanceTo(enemyObject) < 2.1f);
		RunUntil(() => enemy.health < 0, "space");
		Run(1);
		Assert.Equal("Kill Count: 1", Program.spawner.scoreText.GetComponent<Text>().text);
		// !enemyObject turns true once Destroy marks the object. The range is 44 to 49 frames
		// after the extra frame, about 0.9 to 1 s.
		Assert.InRange(RunUntil(() => !enemyObject), 44, 49);
	}

	[Fact]
	public void EnemiesSpawnLaterAtTheSpawnPointFarthestFromThePlayerAtFivePerMinuteAtMost()
	{
		Run(1);
		Assert.False(Showing("Enemy"));
		RunUntil(() => Showing("Enemy"), "left");
		GameObject farthest = GameObject.FindGameObjectsWithTag("Spawn").MaxBy(DistanceTo);
		Vector3 spawned = GameObject.FindWithTag("Enemy").transform.position;
		// Only x and z are compared against the spawn point farthest from the player.
		Assert.Equal((farthest.transform.position.x, farthest.transform.position.z), (spawned.x, spawned.z));
		for (int frame = 0; frame < 3000; frame++)
		{
			Run(1);
			// At t seconds, at most 1 + 5t/60 enemies may exist; for example, at 24 s the limit is
			// 3.
			Assert.True(GameObject.FindGameObjectsWithTag("Enemy").Length <= 1 + 5 * Time.timeSinceLevelLoad / 60);
		}
	}

	[Fact]
	public void DayAndNightSwapTheSpriteTheSpeedAndTheFacingAndTheSpecialLightFollowsTheSun()
	{
		Light special = GameObject.FindWithTag("SpecialLight").GetComponent<Light>();
		ParticleSystem particles = (ParticleSystem)Program.sun.GetComponentInChildren(typeof(ParticleSystem));
		// Running 2, then 123 more, then 135 more frames puts the clock at 0.04, 2.5 and 5.2 s
		// since load.
		Run(2);
		Assert.True(Showing("Day") && !Showing("Night"));
		Assert.Equal((5f, false), (player.velocity, player.facingRight));
		Run(123);
		Assert.True(special.intensity > 0.7f && particles.isPlaying);
		Run(135);
		Assert.True(Showing("Night") && !Showing("Day"));
		Assert.Equal((2f, true), (player.velocity, player.facingRight));
		Assert.True(special.intensity < 0.7f && !particles.isPlaying);
	}

	[Fact]
	public void TheBatteryIconIsOnOnlyAtAFullPowerBar()
	{
		PowerSlider power = player.powerSlider.GetComponent<PowerSlider>();
		Image battery = power.batteryObject.GetComponent<Image>();
		Run(2, "return");
		Assert.Same(power.batteryOffSprite, battery.sprite);
		player.ReceiveDamage(40);
		Run(1);
		Assert.Same(power.batteryOnSprite, battery.sprite);
	}

	[Fact]
	public void TheTorchFlickersBetweenTwoAndSix()
	{
		List<float> intensities = new();
		for (int frame = 0; frame < 500; frame++)
		{
			Run(1);
			intensities.Add(Program.torch.intensity);
		}
		Assert.All(intensities, intensity => Assert.InRange(intensity, 2, 6));
		Assert.True(intensities.Max() - intensities.Min() > 0.5f);
	}

	[Fact]
	public void TheCameraKeepsFacingThePlayer()
	{
		Run(60, "right", "up");
		Vector3 toPlayer = (playerObject.transform.position - Program.view.position).normalized;
		Assert.True(Vector3.Distance(toPlayer, Program.view.forward) < 0.001f);
	}
}
