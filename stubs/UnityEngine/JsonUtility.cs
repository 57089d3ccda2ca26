// Stand-in of the Unity engine: JsonUtility, with Unity's rules (public and [SerializeField] fields,
// [Serializable] nested classes, lists never null, enums as ints, dictionaries skipped, callbacks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		public static string ToJson(object obj)
		{
			if (obj == null) return "";
			var sb = new StringBuilder();
			WriteObject(sb, obj);
			return sb.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Any type gets a new instance in this stub, MonoBehaviour and ScriptableObject
			// subclasses included, unlike Unity's JsonUtility.FromJson, which throws an
			// ArgumentException for types derived from UnityEngine.Object and leaves those to
			// FromJsonOverwrite on an existing object.
			var obj = New(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object obj)
		{
			var value = new Parser(json).Value() as Dictionary<string, object>;
			if (value == null) throw new ArgumentException("JSON parse error: not an object");
			Fill(obj, value);
		}

		static object New(Type type)
		{
			if (type.IsValueType) return Activator.CreateInstance(type);
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) chain.Insert(0, t);
			foreach (var t in chain)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
						yield return f;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			// Fields that refer to a UnityEngine.Object are skipped in this stub, whereas Unity's
			// JsonUtility.ToJson writes them as an object holding the instance ID.
			if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static void WriteObject(StringBuilder sb, object obj)
		{
			(obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			sb.Append('{');
			bool first = true;
			foreach (var f in Fields(obj.GetType()))
			{
				if (!first) sb.Append(',');
				first = false;
				WriteString(sb, f.Name);
				sb.Append(':');
				WriteValue(sb, f.GetValue(obj), f.FieldType);
			}
			sb.Append('}');
		}

		static void WriteValue(StringBuilder sb, object v, Type type)
		{
			if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
			if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
			if (type.IsEnum) { sb.Append(System.Convert.ToInt64(v).ToString(inv)); return; }
			if (type == typeof(float)) { sb.Append(((float)v).ToString("R", inv)); return; }
			if (type == typeof(double)) { sb.Append(((double)v).ToString("R", inv)); return; }
			if (type.IsPrimitive) { sb.Append(System.Convert.ToString(v, inv)); return; }
			if (type.IsArray || type.IsGenericType)
			{
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				sb.Append('[');
				bool first = true;
				foreach (var e in (IEnumerable)v ?? new object[0])
				{
					if (!first) sb.Append(',');
					first = false;
					WriteValue(sb, e ?? New(element), element);
				}
				sb.Append(']');
				return;
			}
			// A null object is written as a new default instance, as in Unity; Unity stops nesting
			// at a depth of ten, while this stub has no depth limit.
			WriteObject(sb, v ?? New(type));
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (var c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default: if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c); else sb.Append(c); break;
				}
			}
			sb.Append('"');
		}

		static void Fill(object obj, Dictionary<string, object> json)
		{
			foreach (var f in Fields(obj.GetType()))
			{
				if (json.TryGetValue(f.Name, out var v)) f.SetValue(obj, Convert(v, f.FieldType, f.GetValue(obj)));
				else if (f.GetValue(obj) == null && f.FieldType != typeof(string)) f.SetValue(obj, Convert(null, f.FieldType, null));
			}
			(obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		static object Convert(object v, Type type, object current)
		{
			if (type == typeof(string)) return v as string ?? (v == null ? current : v.ToString());
			bool number = v is decimal || v is double;
			if (type == typeof(bool)) return v is bool b ? b : number ? System.Convert.ToDouble(v) != 0 : current ?? false;
			if (type.IsEnum) return number ? Enum.ToObject(type, System.Convert.ToInt64(v)) : current ?? Activator.CreateInstance(type);
			if (type.IsPrimitive) return number ? System.Convert.ChangeType(v, type, inv) : current ?? Activator.CreateInstance(type);
			if (type.IsArray || type.IsGenericType)
			{
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = (v as List<object> ?? new List<object>()).Select(e => Convert(e, element, null)).ToList();
				if (type.IsArray) { var arr = Array.CreateInstance(element, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in items) list.Add(e);
				return list;
			}
			var target = current ?? New(type);
			Fill(target, v as Dictionary<string, object> ?? new Dictionary<string, object>());
			return target;
		}

		class Parser
		{
			readonly string s;
			int i;
			public Parser(string s) { this.s = s; }

			void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
			Exception Error() { return new ArgumentException("JSON parse error at " + i); }

			public object Value()
			{
				Ws();
				if (i >= s.Length) throw Error();
				char c = s[i];
				if (c == '{')
				{
					var d = new Dictionary<string, object>();
					i++; Ws();
					if (s[i] == '}') { i++; return d; }
					while (true)
					{
						Ws();
						var key = Str();
						Ws();
						if (s[i++] != ':') throw Error();
						d[key] = Value();
						Ws();
						if (s[i] == ',') { i++; continue; }
						if (s[i++] == '}') return d;
						throw Error();
					}
				}
				if (c == '[')
				{
					var l = new List<object>();
					i++; Ws();
					if (s[i] == ']') { i++; return l; }
					while (true)
					{
						l.Add(Value());
						Ws();
						if (s[i] == ',') { i++; continue; }
						if (s[i++] == ']') return l;
						throw Error();
					}
				}
				if (c == '"') return Str();
				if (s.Substring(i).StartsWith("true")) { i += 4; return true; }
				if (s.Substring(i).StartsWith("false")) { i += 5; return false; }
				if (s.Substring(i).StartsWith("null")) { i += 4; return null; }
				int start = i;
				while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
				if (start == i) throw Error();
				var text = s.Substring(start, i - start);
				return decimal.TryParse(text, NumberStyles.Float, inv, out var m) ? (object)m : double.Parse(text, inv);
			}

			string Str()
			{
				if (s[i++] != '"') throw Error();
				var sb = new StringBuilder();
				while (s[i] != '"')
				{
					if (s[i] == '\\')
					{
						i++;
						char e = s[i++];
						switch (e)
						{
							case 'n': sb.Append('\n'); break;
							case 'r': sb.Append('\r'); break;
							case 't': sb.Append('\t'); break;
							case 'b': sb.Append('\b'); break;
							case 'f': sb.Append('\f'); break;
							case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
							default: sb.Append(e); break;
						}
					}
					else sb.Append(s[i++]);
				}
				i++;
				return sb.ToString();
			}
		}
	}
}
