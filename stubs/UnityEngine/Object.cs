// Stand-in for Unity: its objects, components and their look-ups, as the game's scripts call them.
namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object o)
		{
			foreach (GameObject part in ((GameObject)o).tree) part.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
		internal virtual void Advance() { }
		internal Component Clone() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal IEnumerable<GameObject> tree => transform.children.SelectMany(child => child.gameObject.tree).Prepend(this);

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public void SetActive(bool value) => active = value;

		public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type);
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponentInParent(Type type) => GetComponent(type) ?? transform.parent?.gameObject.GetComponentInParent(type);
		public Component GetComponentInChildren(Type type) => GetComponentsInChildren(type).FirstOrDefault();
		/// <summary>
		/// Takes at most one component from each active object in the tree, unlike Unity, which
		/// returns every matching component on each object.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type) => tree.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type)).Where(c => c != null).ToArray();

		/// <summary>
		/// A tag that no object has gives null here, unlike Unity, which throws for a tag that is
		/// not defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			copy.transform.offset = transform.offset;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components)
			{
				Component clone = component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children) child.gameObject.Copy().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Transform : Component
	{
		internal Vector3 offset;
		internal readonly List<Transform> children = new();
		Transform parentTransform;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get => parent == null ? offset : parent.position + offset;
			set => offset = parent == null ? value : value - parent.position;
		}

		public Transform parent
		{
			get => parentTransform;
			// Re-parenting keeps the stored offset, so the world position changes, unlike Unity,
			// where setting parent keeps the world position.
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);

		public void LookAt(Vector3 target) => rotation = Quaternion.LookRotation(target - position, Vector3.up);
	}
}
