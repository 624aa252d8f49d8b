// Stand-in for Easy Save 2 (ES2): "save?tag=NAME" paths, one JSON file per save under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

public static class ES2 {
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new UnityObjectsAsNull() } };

    static string File(string path, out string tag) {
        string[] parts = path.Split("?tag=");
        tag = parts.Length > 1 ? parts[1] : null;
        return Path.Combine(UnityEngine.Application.persistentDataPath, parts[0]);
    }

    static JsonObject Read(string file) {
        return System.IO.File.Exists(file) ? JsonNode.Parse(System.IO.File.ReadAllText(file)).AsObject() : new JsonObject();
    }

    public static bool Exists(string path) {
        string file = File(path, out string tag);
        return tag == null ? System.IO.File.Exists(file) : Read(file).ContainsKey(tag);
    }

    public static void Save<T>(T value, string path) {
        string file = File(path, out string tag);
        JsonObject root = Read(file);
        root[tag] = JsonSerializer.SerializeToNode(value, options);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        System.IO.File.WriteAllText(file, root.ToJsonString());
    }

    public static void Save<T>(List<T> value, string path) {
        Save<List<T>>(value, path);
    }

    public static T Load<T>(string path) {
        string file = File(path, out string tag);
        return Read(file)[tag].Deserialize<T>(options);
    }

    public static List<T> LoadList<T>(string path) {
        return Load<List<T>>(path);
    }

    public static Dictionary<K, V> LoadDictionary<K, V>(string path) {
        return Load<Dictionary<K, V>>(path);
    }

    /// <summary>
    /// The tag is ignored and the whole file is deleted, whereas Easy Save 2 removes only the
    /// tagged entry when a tag is given.
    /// </summary>
    public static void Delete(string path) {
        System.IO.File.Delete(File(path, out _));
    }

    // Sprites and clips are not saved: the scripts link them again after loading.
    class UnityObjectsAsNull : JsonConverterFactory {
        public override bool CanConvert(Type type) {
            return typeof(UnityEngine.Object).IsAssignableFrom(type);
        }

        public override JsonConverter CreateConverter(Type type, JsonSerializerOptions options) {
            return (JsonConverter)Activator.CreateInstance(typeof(AsNull<>).MakeGenericType(type));
        }

        class AsNull<T> : JsonConverter<T> where T : class {
            public override T Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) {
                reader.Skip();
                return null;
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) {
                writer.WriteNullValue();
            }
        }
    }
}
