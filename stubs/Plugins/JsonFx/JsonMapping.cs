// Stand-in for the mapping inside the project's modified JsonFx 1.4: public fields and read/write properties, enums by name, "_t" hints on read, JsonHelper hooks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	internal static class JsonMapping
	{
		private const BindingFlags AnyStatic = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		private const BindingFlags PublicInstance = BindingFlags.Instance | BindingFlags.Public;
		private const int Mask = 0x5F3759DF;
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		private static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();
		private static readonly ConcurrentDictionary<Type, MemberInfo[]> Members = new ConcurrentDictionary<Type, MemberInfo[]>();

		// A type hint or hook owner named by full name (the game's types sit in the global namespace), else by simple name.
		internal static Type FindType(string name)
		{
			return Types.GetOrAdd(name, n => Type.GetType(n)
				?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n)).FirstOrDefault(t => t != null)
				?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes).FirstOrDefault(t => t.Name == n));
		}

		private static IEnumerable<Type> LoadableTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		// The hooks live in the game's JsonHelper, which this assembly cannot name.
		private static FieldInfo HelperField(string name)
		{
			return FindType("JsonHelper").GetField(name, AnyStatic);
		}

		private static void HelperCall(string method, params object[] args)
		{
			FindType("JsonHelper").GetMethod(method, AnyStatic).Invoke(null, args);
		}

		private static void PushMember(string name)
		{
			HelperCall("PushMemberName", name);
			HelperCall("PushMemberNameNew", name);
		}

		private static void PopMember()
		{
			HelperCall("PopMemberName");
			HelperCall("PopMemberNameNew");
		}

		/// <summary>
		/// JsonFx's JsonIgnore, JsonName and DefaultValue attributes are not consulted here, so
		/// every public field and readable, writable property maps under its own name and is always
		/// written.
		/// </summary>
		private static MemberInfo[] MembersOf(Type type)
		{
			return Members.GetOrAdd(type, t => t.GetFields(PublicInstance).Cast<MemberInfo>().Concat(t.GetProperties(PublicInstance)
				.Where(p => p.GetIndexParameters().Length == 0)
				.Select(p => p.DeclaringType.GetProperty(p.Name, PublicInstance | BindingFlags.DeclaredOnly))
				.Where(p => p.CanRead && p.CanWrite)).ToArray());
		}

		private static Type[] GenericArguments(Type type, Type definition)
		{
			Type match = type.IsGenericType && type.GetGenericTypeDefinition() == definition ? type
				: type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
			return match == null ? null : match.GetGenericArguments();
		}

		// pint and pfloat (the game's protected numbers) convert through their own implicit operators.
		private static bool IsProtected(Type type)
		{
			return type.Namespace == null && (type.Name == "pint" || type.Name == "pfloat");
		}

		private static object Implicit(Type owner, Type to, object value)
		{
			return owner.GetMethods(BindingFlags.Static | BindingFlags.Public)
				.First(m => m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType == value.GetType())
				.Invoke(null, new[] { value });
		}

		private static int Check(int value, int key)
		{
			return unchecked((value ^ Mask) * 16777619 + key * -1640531535);
		}

		internal static object Read(JToken token, Type type, string hint)
		{
			if (token.Type == JTokenType.Null)
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (IsProtected(type))
				return ReadProtected(token, type);
			if (token is JObject)
				return ReadObject((JObject)token, type, hint);
			if (token is JArray)
				return ReadArray((JArray)token, type, hint);
			return ReadValue(((JValue)token).Value, type);
		}

		// pint: [value ^ Mask, Check(value, SaveRandom)] when written with EncryptPint, else a plain number; while
		// JsonHelper.CheckSave is on, a plain number or a check that does not match SaveRandom adds to JsonHelper.Hacking.
		private static object ReadProtected(JToken token, Type type)
		{
			if (type.Name == "pfloat")
				return Implicit(type, type, (float)token);
			JArray pair = token as JArray;
			int value = pair != null ? (int)pair[0] ^ Mask : (int)token;
			if ((bool)HelperField("CheckSave").GetValue(null)
				&& (pair == null || (int)pair[1] != Check(value, (int)HelperField("SaveRandom").GetValue(null))))
			{
				FieldInfo hacking = HelperField("Hacking");
				hacking.SetValue(null, (int)hacking.GetValue(null) + 1);
			}
			return Implicit(type, type, value);
		}

		private static object ReadObject(JObject json, Type type, string hint)
		{
			Type hinted = hint != null && json[hint] != null ? FindType((string)json[hint]) : null;
			if (hinted != null && type.IsAssignableFrom(hinted))
				type = hinted;
			else if (type == typeof(object))
				type = typeof(Dictionary<string, object>);
			Type[] keyValue = GenericArguments(type, typeof(IDictionary<,>));
			object result = Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(keyValue) : type, true);
			foreach (JProperty property in json.Properties())
			{
				MemberInfo member = keyValue == null ? MembersOf(type).FirstOrDefault(m => m.Name == property.Name) : null;
				if (keyValue == null && member == null)
					continue;
				PushMember(property.Name);
				if (member == null)
					((IDictionary)result)[ReadValue(property.Name, keyValue[0])] = Read(property.Value, keyValue[1], hint);
				else if (member is FieldInfo)
					((FieldInfo)member).SetValue(result, Read(property.Value, ((FieldInfo)member).FieldType, hint));
				else
					((PropertyInfo)member).SetValue(result, Read(property.Value, ((PropertyInfo)member).PropertyType, hint));
				PopMember();
			}
			return result;
		}

		// Untyped arrays become arrays of their items' common type (e.g. SyncFriend[] from "_t" hints), else object[].
		private static object ReadArray(JArray json, Type type, string hint)
		{
			Type element = type.IsArray ? type.GetElementType() : type == typeof(object) ? type : GenericArguments(type, typeof(IEnumerable<>))[0];
			List<object> items = json.Select(t => Read(t, element, hint)).ToList();
			if (type == typeof(object) && items.Count > 0 && items.All(i => i != null && i.GetType() == items[0].GetType()))
				element = items[0].GetType();
			if (type.IsArray || type == typeof(object))
			{
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
					array.SetValue(items[i], i);
				return array;
			}
			IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(element) : type);
			foreach (object item in items)
				list.Add(item);
			return list;
		}

		private static object ReadValue(object value, Type type)
		{
			if (type == typeof(object))
				return value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue ? (int)(long)value : value;
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			if (type == typeof(DateTime))
				return DateTime.Parse((string)value, Inv, DateTimeStyles.RoundtripKind);
			return Convert.ChangeType(value, type, Inv);
		}

		internal static void Write(Newtonsoft.Json.JsonWriter writer, object value)
		{
			Type type = value == null ? null : value.GetType();
			if (value == null)
				writer.WriteNull();
			else if (IsProtected(type))
				WriteProtected(writer, value, type);
			else if (type.IsEnum)
				writer.WriteValue(value.ToString());
			else if (value is DateTime)
				writer.WriteValue(((DateTime)value).ToString("o", Inv));
			else if (value is string || value is decimal || type.IsPrimitive)
				writer.WriteValue(value);
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, Inv));
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
					Write(writer, item);
				writer.WriteEndArray();
			}
			else
			{
				// Any other type is written field by field and property by property; JsonFx itself
				// writes values such as Guid, Uri, Version and TimeSpan as single values.
				writer.WriteStartObject();
				foreach (MemberInfo member in MembersOf(type))
				{
					writer.WritePropertyName(member.Name);
					Write(writer, member is FieldInfo ? ((FieldInfo)member).GetValue(value) : ((PropertyInfo)member).GetValue(value));
				}
				writer.WriteEndObject();
			}
		}

		private static void WriteProtected(Newtonsoft.Json.JsonWriter writer, object value, Type type)
		{
			if (type.Name == "pfloat")
			{
				writer.WriteValue((float)Implicit(type, typeof(float), value));
				return;
			}
			int plain = (int)Implicit(type, typeof(int), value);
			if (!(bool)HelperField("EncryptPint").GetValue(null))
			{
				writer.WriteValue(plain);
				return;
			}
			writer.WriteStartArray();
			writer.WriteValue(plain ^ Mask);
			writer.WriteValue(Check(plain, (int)HelperField("SaveRandom").GetValue(null)));
			writer.WriteEndArray();
		}
	}
}
