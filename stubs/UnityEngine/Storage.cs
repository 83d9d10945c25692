// Stand-in for UnityEngine's PlayerPrefs, JsonUtility, ScriptableObject, Resources, AssetBundle and
// Application, written for this project. PlayerPrefs are kept in a file under
// Application.persistentDataPath, which the host or a test sets. JsonUtility follows Unity's field
// rules (public or [SerializeField] fields, no properties, [NonSerialized] and dictionaries skipped,
// lists replaced, not appended to) and hands the JSON work on to Newtonsoft.Json; a reference to an
// engine object is written as its name and read back as a blank object of that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Each Set writes the whole file at once through Save, whereas Unity keeps changes in
		/// memory and writes them on Save or when the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		static string Get(string key, char type)
		{
			return Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}
	}

	public static class JsonUtility
	{
		class UnityContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
						if (!Serializable(f.FieldType)) continue;
						members.Insert(0, f);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ObjectCreationHandling = ObjectCreationHandling.Replace;
				var type = ((FieldInfo)member).FieldType;
				// Unity's JsonUtility writes an engine object reference as its instance ID and
				// reads it back as that same object. Here only the name is kept, and each read
				// makes a new object.
				if (typeof(Object).IsAssignableFrom(type)) p.Converter = new ReferenceConverter();
				var element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
				if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = new ReferenceConverter();
				return p;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var c = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				{
					c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
					c.OverrideCreator = null;
					c.CreatorParameters.Clear();
				}
				return c;
			}

			static bool Serializable(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
				if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
				if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
				return (t.Attributes & TypeAttributes.Serializable) != 0;
			}

			static bool Element(Type t)
			{
				bool list = t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
				return !list && Serializable(t);
			}
		}

		/// <summary>An engine object is kept as its name; reading creates a blank one of that name.</summary>
		class ReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var token = JToken.Load(reader);
				if (token.Type == JTokenType.Null) return null;
				if (objectType == typeof(GameObject)) return new GameObject((string)token["name"]);
				if (typeof(Component).IsAssignableFrom(objectType)) return new GameObject((string)token["name"]).AddComponent(objectType);
				var o = (Object)RuntimeHelpers.GetUninitializedObject(objectType);
				var ctor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				ctor?.Invoke(o, null);
				o.name = (string)token["name"];
				return o;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				var o = value as Object;
				if (o == null) { writer.WriteNull(); return; }
				new JObject(new JProperty("name", o.name)).WriteTo(writer);
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Culture = System.Globalization.CultureInfo.InvariantCulture,
		};

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Unity's FromJson throws for a MonoBehaviour or ScriptableObject type; this stub
			// makes no such check.
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			JsonConvert.PopulateObject(json, objectToOverwrite, settings);
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			o.name = "";
			EngineHost.Call(o, "Awake");
			EngineHost.Call(o, "OnEnable");
			return o;
		}
	}

	/// <summary>Nothing of the game's Resources folder is in the repository: every load finds nothing.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return null; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object GetBuiltinResource(Type type, string path) { return null; }
	}

	public class AssetBundleRequest : AsyncOperation { }

	/// <summary>No bundle can be read here: loading one fails as a missing or unreadable file does in Unity.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			Debug.LogError("Failed to read data for the AssetBundle.");
			return null;
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest { isDone = true }; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public Object LoadAsset(string name) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public static class Application
	{
		/// <summary>Where PlayerPrefs are kept; the host or a test may point it elsewhere.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>Set by Quit; the host reads it and ends.</summary>
		public static bool isQuitRequested { get; internal set; }

		public static void Quit() { isQuitRequested = true; }
	}
}
