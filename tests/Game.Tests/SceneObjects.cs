using System;
using System.Reflection;
using UnityEngine;

// Builds a component the way a scene holds it: its object is made inactive, every empty reference to an engine
// object (a GameObject, a TextMesh, a renderer, a material...) gets a new child object or asset, the test sets the
// rest, and then the object is activated so that Awake and OnEnable run with the references in place.
static class SceneObjects
{
	public static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.parent = parent;
		T component = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.GetValue(component) == null && f.FieldType.Assembly == typeof(GameObject).Assembly)
				f.SetValue(component, New(f.FieldType, f.Name, go.transform));
		setup?.Invoke(component);
		go.SetActive(true);
		return component;
	}

	static object New(Type type, string name, Transform parent)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent;
			if (type == typeof(GameObject)) return child;
			if (type == typeof(Transform)) return child.transform;
			Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : type;
			return concrete.IsAbstract ? null : child.AddComponent(concrete);
		}
		if (type == typeof(Texture2D)) return new Texture2D(4, 4);
		return typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
			? Activator.CreateInstance(type) : null;
	}
}
