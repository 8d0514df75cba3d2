// Stand-in for the game's lost Unity scenes (part of stubs/Scenes): the helpers that build a
// level's objects. Fill gives every serialized reference a component or asset still holds no value
// for a plain placeholder, as a child object named after the field ("m_okButton" -> "OkButton"),
// so each screen's code finds what its scene held. Arrays, shared references and names the code
// looks up are set by the level builders themselves.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneBuilder
{
	public static GameObject Root(string name)
	{
		return new GameObject(name);
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	public static T Add<T>(GameObject gameObject) where T : Component
	{
		return (T)Add(gameObject, typeof(T));
	}

	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Add<T>(Child(parent, name));
	}

	/// <summary>
	/// An array of count placeholders, children Name1..NameN of parent.
	/// </summary>
	public static T[] Children<T>(GameObject parent, string name, int count) where T : Component
	{
		T[] array = new T[count];
		for (int i = 0; i < count; ++i)
		{
			array[i] = Child<T>(parent, name + (i + 1));
		}
		return array;
	}

	/// <summary>
	/// An animation of blank frames, for sprites whose frame the code picks or steps by hand.
	/// </summary>
	public static UVAnimation Frames(string name, int count)
	{
		UVAnimation animation = new UVAnimation();
		animation.name = name;
		animation.frames = new CSpriteFrame[count];
		for (int i = 0; i < count; ++i)
		{
			animation.frames[i] = new CSpriteFrame();
		}
		return animation;
	}

	/// <summary>
	/// A sprite whose one animation has the frames the code picks by index.
	/// </summary>
	public static PackedSprite Sprite(GameObject parent, string name, int count)
	{
		PackedSprite sprite = Child<PackedSprite>(parent, name);
		sprite.animations = new UVAnimation[] { Frames(name, count) };
		return sprite;
	}

	public static Component Add(GameObject gameObject, Type type)
	{
		Component component = gameObject.GetComponent(type) ?? gameObject.AddComponent(type);
		// A window shows and hides through the EZ GUI panel on its own object.
		if (component is Window && gameObject.GetComponent<UIPanel>() == null)
		{
			gameObject.AddComponent<UIPanel>();
		}
		return component;
	}

	/// <summary>
	/// Fills the null serialized references of every component of the object, depth first.
	/// </summary>
	public static GameObject Fill(GameObject gameObject)
	{
		foreach (Component component in gameObject.GetComponents<Component>())
		{
			Fill(component, new List<Type>());
		}
		return gameObject;
	}

	public static T Fill<T>(T component) where T : Component
	{
		Fill(component, new List<Type>());
		return component;
	}

	private static void Fill(Component component, List<Type> owners)
	{
		Type type = component.GetType();
		// Only the game's own behaviours: library controls keep the values they start with.
		if (!(component is Base) || owners.Contains(type))
		{
			return;
		}
		owners.Add(type);

		foreach (FieldInfo field in Fields(type))
		{
			object current = field.GetValue(component);
			if (current is Base && (Base)current != null)
			{
				// A reference the level set itself still gets its own empty fields filled.
				Fill((Base)current, owners);
			}
			else if (current is UnityEngine.Object ? (UnityEngine.Object)current == null : current == null)
			{
				field.SetValue(component, Placeholder(component.gameObject, field, owners));
			}
		}

		owners.Remove(type);
	}

	private static object Placeholder(GameObject owner, FieldInfo field, List<Type> owners)
	{
		Type type = field.FieldType;
		string name = ObjectName(field.Name);

		if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type == typeof(GameObject))
		{
			return Child(owner, name);
		}
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component))
		{
			// A reference to a type that owns this one points back up, to the owner found above.
			foreach (Type ownerType in owners)
			{
				if (type.IsAssignableFrom(ownerType))
				{
					return null;
				}
			}
			Component child = Add(Child(owner, name), type);
			Fill(child, owners);
			return child;
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type))
		{
			return null;
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract)
		{
			UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		return null;
	}

	private static IEnumerable<FieldInfo> Fields(Type type)
	{
		for (Type t = type; t != typeof(Base); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsPublic ? !field.IsDefined(typeof(HideInInspector), false) : field.IsDefined(typeof(SerializeField), false))
				{
					yield return field;
				}
			}
		}
	}

	/// <summary>
	/// "m_okButton" -> "OkButton".
	/// </summary>
	public static string ObjectName(string fieldName)
	{
		string name = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName;
		return name.Length > 0 ? char.ToUpperInvariant(name[0]) + name.Substring(1) : name;
	}
}
