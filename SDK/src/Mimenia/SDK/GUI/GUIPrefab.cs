using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.GUI
{
	/// <summary>
	/// Stands in for the GUI prefabs: a part is made with AddComponent (the engine wires its child
	/// parts), then the component data in Resources/GUI/&lt;TypeName&gt;.json is written over each of
	/// its components before they wake, as a prefab's saved values would be. The same data names
	/// the cell type of each list the component owns ("cells": [{"field": "items", "type": "BankItem"}])
	/// and the parts that carry more than their field's type ("parts": [{"field": "okButton",
	/// "add": ["SpriteToggle"]}]); those children are made first, and the engine wires the field to them.
	/// A part with a "parent" is then moved under a holder of that name, as a label inside its panel.
	/// The components the engine makes for the fields (a panel inside a window) get their own parts too.
	/// An array of parts is made as children, each with its own data ("arrays": [{"field": "buttons",
	/// "type": "UISuperFriendlyButton", "items": ["{\"FBType\":1}"]}]).
	/// </summary>
	public static class GUIPrefab
	{
		[Serializable]
		private class CellEntry
		{
			public string field;
			public string type;
		}

		[Serializable]
		private class PartEntry
		{
			public string field;
			public string[] add;
			public string parent;
		}

		[Serializable]
		private class ArrayEntry
		{
			public string field;
			public string type;
			public string[] items;
		}

		[Serializable]
		private class CellData
		{
			public CellEntry[] cells;
			public PartEntry[] parts;
			public ArrayEntry[] arrays;
		}

		private static readonly Dictionary<Type, string> dataCache = new Dictionary<Type, string>();
		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>
		/// Makes an inactive object carrying _type under _parent, with its data applied; the caller
		/// activates it, which wakes it.
		/// </summary>
		public static GameObject Create(Type _type, Transform _parent, string _name)
		{
			var go = new GameObject(_name, typeof(RectTransform));
			go.SetActive(false);
			go.transform.SetParent(_parent, false);
			var parts = Parts(_type);
			AddParts(go.transform, parts);
			go.AddComponent(_type);
			// The components the engine made for the fields get the parts their own data names.
			foreach (var nested in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (nested.gameObject != go)
				{
					var nestedParts = Parts(nested.GetType());
					AddParts(nested.transform, nestedParts);
					HoldParts(nested.transform, nestedParts);
				}
			}
			HoldParts(go.transform, parts);
			Apply(go);
			return go;
		}

		private static List<PartEntry> Parts(Type _type)
		{
			var parts = new List<PartEntry>();
			foreach (var type in TypeChain(_type))
			{
				var data = Data(type);
				var typeParts = data != null ? JsonUtility.FromJson<CellData>(data).parts : null;
				if (typeParts != null)
				{
					parts.AddRange(typeParts);
				}
			}
			return parts;
		}

		private static void AddParts(Transform _owner, List<PartEntry> _parts)
		{
			foreach (var part in _parts)
			{
				var child = _owner.Find(part.field);
				if (child == null)
				{
					child = new GameObject(part.field, typeof(RectTransform)).transform;
					child.SetParent(_owner, false);
				}
				foreach (var add in part.add)
				{
					var addType = FindType(add);
					if (child.GetComponent(addType) == null)
					{
						child.gameObject.AddComponent(addType);
					}
				}
			}
		}

		private static void HoldParts(Transform _owner, List<PartEntry> _parts)
		{
			foreach (var part in _parts)
			{
				if (!string.IsNullOrEmpty(part.parent))
				{
					var holder = new GameObject(part.parent, typeof(RectTransform)).transform;
					holder.SetParent(_owner, false);
					_owner.Find(part.field).SetParent(holder, false);
				}
			}
		}

		public static void Apply(GameObject _root)
		{
			foreach (var component in _root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				var chain = TypeChain(component.GetType());
				for (int i = chain.Count - 1; i >= 0; i--)
				{
					var data = Data(chain[i]);
					if (data != null)
					{
						JsonUtility.FromJsonOverwrite(data, component);
						MakeArrays(component, JsonUtility.FromJson<CellData>(data).arrays);
					}
				}
			}
		}

		private static void MakeArrays(MonoBehaviour _owner, ArrayEntry[] _arrays)
		{
			if (_arrays == null)
			{
				return;
			}
			foreach (var entry in _arrays)
			{
				var field = FindField(_owner.GetType(), entry.field);
				var type = FindType(entry.type);
				var array = Array.CreateInstance(type, entry.items.Length);
				for (int i = 0; i < entry.items.Length; i++)
				{
					var go = Create(type, _owner.transform, entry.field + i);
					var element = go.GetComponent(type);
					JsonUtility.FromJsonOverwrite(entry.items[i], element);
					go.SetActive(true);
					array.SetValue(element, i);
				}
				field.SetValue(_owner, array);
			}
		}

		private static System.Reflection.FieldInfo FindField(Type _type, string _name)
		{
			const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance
				| System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			for (var t = _type; t != null; t = t.BaseType)
			{
				var field = t.GetField(_name, flags | System.Reflection.BindingFlags.DeclaredOnly);
				if (field != null)
				{
					return field;
				}
			}
			throw new InvalidOperationException("No field " + _name + " on " + _type.Name);
		}

		/// <summary>
		/// The cell type of a list: the owning component (on the list's parent, the list object
		/// being named after the owner's field) names it in its data.
		/// </summary>
		public static Type CellType(Component _list)
		{
			var parent = _list.transform.parent;
			if (parent != null)
			{
				foreach (var owner in parent.GetComponents<MonoBehaviour>())
				{
					foreach (var type in TypeChain(owner.GetType()))
					{
						var data = Data(type);
						if (data == null)
						{
							continue;
						}
						var cells = JsonUtility.FromJson<CellData>(data).cells;
						if (cells == null)
						{
							continue;
						}
						foreach (var cell in cells)
						{
							if (cell.field == _list.gameObject.name)
							{
								return FindType(cell.type);
							}
						}
					}
				}
			}
			throw new InvalidOperationException("No cell type given for list '" + _list.gameObject.name + "' of " + (parent != null ? parent.name : "nothing"));
		}

		public static Type FindType(string _name)
		{
			Type found;
			if (typeCache.TryGetValue(_name, out found))
			{
				return found;
			}
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (var type in types)
				{
					if (type == null)
					{
						continue;
					}
					if (type.FullName == _name || (type.Name == _name && type.IsSubclassOf(typeof(Component))))
					{
						found = type;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			if (found == null)
			{
				throw new InvalidOperationException("Unknown GUI type " + _name);
			}
			typeCache[_name] = found;
			return found;
		}

		/// <summary>
		/// The type and its bases up to MonoBehaviour, most derived first.
		/// </summary>
		private static List<Type> TypeChain(Type _type)
		{
			var chain = new List<Type>();
			for (var t = _type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				chain.Add(t);
			}
			return chain;
		}

		private static string Data(Type _type)
		{
			string data;
			if (!dataCache.TryGetValue(_type, out data))
			{
				var asset = UnityEngine.Resources.Load<TextAsset>("GUI/" + _type.Name);
				data = asset != null ? asset.text : null;
				dataCache[_type] = data;
			}
			return data;
		}
	}
}
