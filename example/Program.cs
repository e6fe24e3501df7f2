// Example host: does Unity's part for the game. It builds the scene in code, registers that builder as
// level 0, then runs frames from lines of typed keys ("FRAMES [KEY ...]") and prints what the screen shows.
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static GameObject sun;
	public static Light torch;
	public static Transform view;
	public static Spawner spawner;

	/// <summary>
	/// Each non-blank line runs its frames and prints exactly one status line. The first word is
	/// the frame count, and the remaining words are keys held for every one of those frames. For
	/// example, "25 left space" runs 25 frames, 0.5 s at the 0.02 s step. A line of just "0" only
	/// prints, and a count that is not an integer makes int.Parse throw.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			for (int frame = int.Parse(words[0]); frame > 0; frame--) Engine.Frame(words[1..]);
			Console.WriteLine(Status());
		}
	}

	/// <summary>
	/// Build is the only level. Load clears the scene before calling it, so each call to Start, as
	/// every test makes, gives a fresh world, and any Application.LoadLevel(0) reruns Build.
	/// </summary>
	public static void Start()
	{
		Engine.levels = new Action[] { Build };
		Engine.Load(0);
	}

	static void Build()
	{
		// Every solid is a sphere. Radius 1000 centred at y = -1000 puts the ground's top at y =
		// 0, which is why 0.5 radius bodies start at y = 0.5.
		Solid("Ground", "Ground", new Vector3(0, -1000, 0), 1000);
		foreach (int side in new[] { -1, 1 })
		{
			// The limits' inner faces fall at x = ±20 (1020 - 1000) and z = ±10 (1010 - 1000),
			// boxing in the play area.
			Solid("Limit", "Limit", new Vector3(side * 1020, 0, 0), 1000);
			Solid("Limit", "Limit", new Vector3(0, 0, side * 1010), 1000);
		}
		foreach (Vector3 point in new[] { new Vector3(-15, 0.5f, 0), new Vector3(12, 0.5f, 5), new Vector3(0, 0.5f, -8) })
		{
			new GameObject("Spawn") { tag = "Spawn" }.transform.position = point;
		}

		GameObject playerObject = Body("Player", "Player", new Vector3(0, 0.5f, 0));
		Player player = playerObject.AddComponent<Player>();
		foreach (string side in new[] { "Day", "Night" })
		{
			GameObject sprite = Child(side, side, playerObject);
			// The "attack" trigger plays Attack for 0.5 s and "special_attack" plays
			// special_attack for 1 s, after which the stub animator returns to Idle.
			sprite.AddComponent<Animator>().controller = new() { ["attack"] = ("Attack", 0.5f), ["special_attack"] = ("special_attack", 1) };
			sprite.AddComponent<Attack>();
			Weapon(sprite);
		}
		GameObject magician = Engine.Prefab(Make<Renderer>("Magician").gameObject);
		magician.GetComponent<Renderer>().material = new Material { mainTexture = new Texture { name = "magician" } };
		player.magician = magician;
		player.moon = Painted("Moon");
		player.sunscreen = Painted("Sunscreen");
		player.bright = new Material { name = "bright" };
		player.healthSlider = Make<Slider>("Health");
		player.healthSlider.value = 100;
		player.powerSlider = Make<Slider>("Power");
		player.powerSlider.value = 100;
		PowerSlider battery = player.powerSlider.gameObject.AddComponent<PowerSlider>();
		battery.batteryOnSprite = new Sprite { name = "on" };
		battery.batteryOffSprite = new Sprite { name = "off" };
		battery.batteryObject = Make<Image>("Battery").gameObject;
		battery.batteryObject.GetComponent<Image>().sprite = battery.batteryOnSprite;

		NightAndDay nightAndDay = Make<NightAndDay>("Sun");
		nightAndDay.sunscreen = player.sunscreen;
		nightAndDay.player = playerObject;
		sun = nightAndDay.gameObject;
		Child("Particles", "Untagged", sun).AddComponent<ParticleSystem>();
		Make<Light>("Special light", "SpecialLight");

		// The template starts at the origin, on top of the player. Prefab drops it and its weapon
		// from the scene before any frame runs, so only instantiated copies take part.
		GameObject enemy = Body("Enemy", "Enemy", new Vector3());
		enemy.AddComponent<Enemy>();
		enemy.AddComponent<Animator>().controller = new() { ["attack"] = ("Attack", 0.5f) };
		Weapon(enemy);
		spawner = Make<Spawner>("Spawner");
		spawner.enemyPrefab = Engine.Prefab(enemy);
		spawner.enemyHealthbar = new GameObject("Enemy health");
		Text score = Make<Text>("Score");
		score.text = "Kill Count: 0";
		spawner.scoreText = score.gameObject;

		torch = Make<Light>("Torch");
		torch.gameObject.AddComponent<Flicker>();
		PointTo camera = Make<PointTo>("Camera");
		camera.target = playerObject;
		view = camera.transform;
		view.position = new Vector3(0, 6, -12);
		player.trackingCamera = camera.gameObject;
	}

	static T Make<T>(string name, string tag = "Untagged") where T : Component, new() => new GameObject(name) { tag = tag }.AddComponent<T>();

	static GameObject Child(string name, string tag, GameObject parent)
	{
		GameObject child = new GameObject(name) { tag = tag };
		child.transform.parent = parent.transform;
		return child;
	}

	static Collider Solid(string name, string tag, Vector3 position, float radius)
	{
		Collider solid = Make<Collider>(name, tag);
		solid.radius = radius;
		solid.transform.position = position;
		return solid;
	}

	/// <summary>
	/// A drag of 5 scales velocity by 1 - 5 × 0.02 = 0.9 each stub frame.
	/// </summary>
	static GameObject Body(string name, string tag, Vector3 position)
	{
		GameObject body = Solid(name, tag, position, 0.5f).gameObject;
		body.AddComponent<Rigidbody>().drag = 5;
		Sound(body);
		return body;
	}

	/// <summary>
	/// The weapon has no rigidbody of its own, so the stub physics uses the holder's and skips the
	/// weapon-holder pair. Once enabled, the 1.5 trigger meets a 0.5 radius body when their centres
	/// are under 2.0 apart.
	/// </summary>
	static void Weapon(GameObject holder)
	{
		GameObject weapon = Child("Weapon", "Untagged", holder);
		Collider reach = weapon.AddComponent<Collider>();
		reach.radius = 1.5f;
		reach.isTrigger = true;
		reach.enabled = false;
		weapon.AddComponent<Damage>();
		Sound(weapon);
	}

	static void Sound(GameObject source) => source.AddComponent<AudioSource>().clip = new AudioClip { length = 1 };

	static GameObject Painted(string name)
	{
		Renderer painted = Make<Renderer>(name);
		painted.material = new Material();
		return painted.gameObject;
	}

	/// <summary>
	/// Finds the player by tag on each call because a level reload replaces it. The shown side is
	/// Day if an active Day object exists, else Night, else a dash.
	/// </summary>
	static string Status()
	{
		Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
		string enemies = string.Join(" ", GameObject.FindGameObjectsWithTag("Enemy").Select(e => e.GetComponent<Enemy>().health.ToString("F1")));
		string showing = GameObject.FindWithTag("Day") ? "Day" : GameObject.FindWithTag("Night") ? "Night" : "-";
		Image battery = player.powerSlider.GetComponent<PowerSlider>().batteryObject.GetComponent<Image>();
		return $"t={Time.timeSinceLevelLoad:F2} player={player.transform.position} {(player.facingRight ? "right" : "left")}"
			+ $" health={player.healthSlider.value:F1} power={player.powerSlider.value:F1} battery={battery.sprite.name} \"{spawner.scoreText.GetComponent<Text>().text}\""
			+ $" enemies=[{enemies}] sun={sun.transform.position.y:F2} {showing} torch={torch.intensity:F2} camera={view.forward} theEnd={player.theEnd}";
	}
}
