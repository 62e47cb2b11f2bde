// Stand-in for the Unity serializer's part in Instantiate and in new components: serialized fields are
// copied (references inside the copied hierarchy pointing at the copy) and serializable fields start non-null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original is Component oc ? oc.gameObject : original as GameObject;
			if (source == null)
			{
				// Other objects, such as ScriptableObjects, get a shallow MemberwiseClone here, so
				// their reference fields are shared with the original; Unity instead copies their
				// serialized fields deeply.
				var copy = (Object)CloneMember(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var scene = parent != null ? parent.gameObject.m_Scene : Engine.SceneForNewObject();
			var clone = CloneObject(source, scene, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			clone.name = source.name + "(Clone)";
			var t = clone.transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (worldStays && !position.HasValue) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
			}
			else Engine.Roots(scene, true)?.Add(clone);
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (scene != null)
				foreach (var c in clone.GetComponentsInChildren<Component>(true)) Engine.ComponentAdded(c);
			return original is Component ? (Object)map[original] : clone;
		}

		static GameObject CloneObject(GameObject source, Engine.SceneData scene, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, scene, source.transform.GetType())
			{
				tag = source.tag, layer = source.layer, m_ActiveSelf = source.m_ActiveSelf, hideFlags = source.hideFlags
			};
			Engine.Roots(scene, false)?.Remove(go);
			map[source] = go;
			var t = go.transform;
			map[source.transform] = t;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			if (source.transform is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
			foreach (var c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				go.m_Components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.m_Children)
			{
				var cc = CloneObject(child.gameObject, scene, map);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var type = from.GetType(); type != typeof(Component) && type != typeof(Object); type = type.BaseType)
				foreach (var f in type.GetFields(Fields))
					if (Copied(f, type)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
		}

		// What Unity copies: serialized fields of the game's types; the stand-in components' own state, but events and engine bookkeeping.
		static bool Copied(FieldInfo f, Type declaring)
		{
			if (f.IsLiteral) return false;
			if (declaring.Assembly != s_Engine) return !f.IsInitOnly && IsSerialized(f);
			return !typeof(Delegate).IsAssignableFrom(f.FieldType) && declaring != typeof(Behaviour) && declaring != typeof(MonoBehaviour);
		}

		static bool IsSerialized(FieldInfo f) =>
			(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType);

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == s_Engine && t.IsValueType;
		}

		// A deep copy of a copied value; Object references are pointed at the copy when they lie inside it.
		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || value is string || value is Delegate) return value is Delegate ? null : value;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum) return value;
			if (value is Object) return map.TryGetValue(value, out var mapped) ? mapped : value;
			// Values nested deeper than 7 levels come back null here; Unity's own serialization
			// depth limit is 10.
			if (depth > 7) return null;
			if (value is Array a)
			{
				var copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(Copy(item, map, depth + 1));
				return copy;
			}
			if (value is IDictionary dict)
			{
				var copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map, depth + 1);
				return copy;
			}
			bool engine = type.Assembly == s_Engine;
			if (!engine && !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			var obj = Activator.CreateInstance(type, true);
			for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (Copied(f, t)) f.SetValue(obj, Copy(f.GetValue(value), map, depth + 1));
			return obj;
		}

		static object CloneMember(Object original)
		{
			var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			return m.Invoke(original, null);
		}

		// Unity's serializer leaves no serialized string, array, list or [Serializable] class field null.
		internal static void InitSerializedDefaults(object target, int depth = 0)
		{
			if (depth > 7) return;
			for (var type = target.GetType(); type != null && type.Assembly != s_Engine && type != typeof(object); type = type.BaseType)
				foreach (var f in type.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || !IsSerialized(f) || f.GetValue(target) != null) continue;
					var t = f.FieldType;
					if (t == typeof(string)) f.SetValue(target, "");
					else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
					else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						var value = Activator.CreateInstance(t, true);
						f.SetValue(target, value);
						InitSerializedDefaults(value, depth + 1);
					}
				}
		}
	}
}
