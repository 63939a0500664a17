// Stand-in for the Unity engine: the objects that ResourceMan loads and inspects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		/// <summary>
		/// The truth test of Unity objects: false for null.
		/// </summary>
		public static implicit operator bool(Object pObject)
		{
			return !ReferenceEquals(pObject, null);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; set; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public int childCount
		{
			get
			{
				return children.Count;
			}
		}

		public Transform GetChild(int pIndex)
		{
			return children[pIndex];
		}
	}

	public class GameObject : Object
	{
		//a script whose type could not be found is held as null, as Unity shows a missing script
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject(string pName)
		{
			name = pName;
			transform = new Transform { gameObject = this };
			components.Add(transform);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.Where(c => c == null || c is T).Cast<T>().ToArray();
		}
	}
}
