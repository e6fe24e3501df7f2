// Stand-in for Unity: the frame loop that a host drives, time, input, level loading and sphere physics.
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		public static Action[] levels;
		internal static readonly List<GameObject> scene = new();
		internal static string[] held = { };
		internal static int? pendingLevel;
		static HashSet<(Collider, Collider)> overlaps = new();

		public static GameObject Prefab(GameObject original)
		{
			foreach (GameObject part in original.tree) scene.Remove(part);
			return original;
		}

		public static void Load(int level)
		{
			scene.Clear();
			overlaps.Clear();
			pendingLevel = null;
			Time.levelStart = Time.time;
			Application.loadedLevel = level;
			levels[level]();
		}

		public static void Frame(params string[] keys)
		{
			held = keys;
			List<MonoBehaviour> scripts = Active<MonoBehaviour>();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started))
			{
				script.started = true;
				Call(script, "Start");
			}
			// Exactly one FixedUpdate runs per frame here, unlike Unity, where the number per
			// rendered frame varies with frame time.
			foreach (MonoBehaviour script in scripts) Call(script, "FixedUpdate");
			Simulate();
			foreach (MonoBehaviour script in scripts) Call(script, "Update");
			Time.time += step;
			foreach (Component component in Active<Component>()) component.Advance();
			scene.RemoveAll(o => o.destroyed);
			if (pendingLevel is int level) Load(level);
		}

		internal static List<T> Active<T>() => scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

		static void Call(MonoBehaviour script, string message, params object[] arguments)
		{
			if (script.gameObject.activeInHierarchy)
			{
				script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, arguments);
			}
		}

		static void Send(Collider receiver, string message, object argument)
		{
			foreach (MonoBehaviour script in receiver.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(script, message, argument);
		}

		static void Simulate()
		{
			foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic))
			{
				body.velocity = (body.velocity + Vector3.down * (9.81f * step)) * Math.Max(0, 1 - body.drag * step);
				body.transform.position += body.velocity * step;
			}
			List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
			HashSet<(Collider, Collider)> touching = new();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody bodyA = a.body, bodyB = b.body;
					Vector3 apart = a.transform.position - b.transform.position;
					float depth = a.radius + b.radius - apart.magnitude;
					if (bodyA == bodyB || depth <= 0) continue;
					if (a.isTrigger || b.isTrigger)
					{
						touching.Add((a, b));
						if (!overlaps.Contains((a, b)))
						{
							// Only OnTriggerEnter is sent, once when a pair starts overlapping.
							// This stub sends no OnTriggerStay or OnTriggerExit, unlike Unity.
							Send(a, "OnTriggerEnter", b);
							Send(b, "OnTriggerEnter", a);
						}
					}
					else
					{
						Touch(a, b, bodyA, apart.normalized, depth);
						Touch(b, a, bodyB, -apart.normalized, depth);
					}
				}
			}
			overlaps = touching;
		}

		static void Touch(Collider self, Collider other, Rigidbody body, Vector3 normal, float depth)
		{
			// Contacts raise only OnCollisionStay, on every frame they overlap. Unlike Unity, no
			// OnCollisionEnter or OnCollisionExit is sent, and each contact carries just the other
			// collider and a normal.
			Send(self, "OnCollisionStay", new Collision { contacts = new[] { new ContactPoint { otherCollider = other, normal = normal } } });
			if (body == null || body.isKinematic) return;
			body.transform.position += normal * depth;
			body.velocity -= normal * Math.Min(0, Vector3.Dot(body.velocity, normal));
		}
	}

	public static class Time
	{
		internal static float levelStart;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad => time - levelStart;
	}

	public static class Input
	{
		public static bool GetKey(string name) => Engine.held.Contains(name);
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
	}

	public static class Debug
	{
		/// <summary>
		/// Draws nothing here, unlike Unity, which shows the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float drag;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public float radius = 0.5f;

		internal Rigidbody body => (Rigidbody)gameObject.GetComponentInParent(typeof(Rigidbody));
	}

	public class Collision
	{
		public ContactPoint[] contacts;
	}

	public struct ContactPoint
	{
		public Collider otherCollider;
		public Vector3 normal;
	}

	public struct RaycastHit
	{
		public Vector3 normal;
		public Collider collider;
	}

	public static class Physics
	{
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 heading = direction.normalized;
			foreach (Collider collider in Engine.Active<Collider>().Where(c => c.enabled))
			{
				Vector3 start = origin - collider.transform.position;
				float reach = radius + collider.radius;
				float along = -Vector3.Dot(start, heading);
				float miss = Vector3.Dot(start, start) - along * along;
				if (start.magnitude < reach || along < 0 || miss > reach * reach) continue;
				float distance = along - MathF.Sqrt(reach * reach - miss);
				if (distance > maxDistance) continue;
				maxDistance = distance;
				hitInfo = new RaycastHit { collider = collider, normal = (start + heading * distance).normalized };
			}
			return hitInfo.collider != null;
		}
	}
}
