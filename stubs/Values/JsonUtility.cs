// Stand-in for the Unity engine: JsonUtility, through System.Text.Json. As Unity's: fields only (public ones and
// [SerializeField] private ones; not static, const, readonly or [NonSerialized]), no properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static JsonSerializerOptions s_options = MakeOptions(false);
		static JsonSerializerOptions s_prettyOptions = MakeOptions(true);

		static JsonSerializerOptions MakeOptions(bool pretty)
		{
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(FieldsOnly);
			return new JsonSerializerOptions
			{
				WriteIndented = pretty,
				IncludeFields = true,
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
				TypeInfoResolver = resolver,
			};
		}

		static void FieldsOnly(JsonTypeInfo info)
		{
			// Non-object kinds keep System.Text.Json's own handling, so Dictionary fields are
			// written and read back here; Unity's JsonUtility skips them.
			if (info.Kind != JsonTypeInfoKind.Object) return;
			info.Properties.Clear();
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
			{
				int at = 0;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					// There is no [Serializable] check on the field's type here; Unity skips
					// fields whose class lacks that attribute.
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					fields.Insert(at++, f);
				}
			}
			HashSet<string> names = new HashSet<string>();
			foreach (FieldInfo f in fields)
			{
				if (!names.Add(f.Name)) continue;
				FieldInfo field = f;
				JsonPropertyInfo p = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
				p.Get = obj => field.GetValue(obj);
				p.Set = (obj, value) => field.SetValue(obj, value);
				info.Properties.Add(p);
			}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_prettyOptions : s_options);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			return JsonSerializer.Deserialize(json, type, s_options);
		}

	}
}
