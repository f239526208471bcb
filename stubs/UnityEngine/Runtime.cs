// Stand-in for Unity: time, application, debug output, input, camera, renderers, animator,
// JsonUtility and the attributes that the scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Time advances by one fixed step a frame, so runs repeat exactly.</summary>
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 and read-only in this stub, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time = frameCount * fixedDeltaTime;
        }

        internal static void Reset() => time = frameCount = 0;
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag on Host, while Unity's Quit closes the running player.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// The context is dropped here, while Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);

        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception}");

        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class Gizmos
    {
        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }

    public static class Input
    {
        /// <summary>Screen position of the pointer in pixels, set by the host.</summary>
        public static Vector3 mousePosition { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>Orthographic: this many screen pixels make one world unit.</summary>
        public const float PixelsPerUnit = 36f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);

        /// <summary>
        /// Screen pixel (0, 0) maps to the camera's own x and y, and the input z is divided by 36
        /// like x and y. Unity's orthographic cameras instead centre the screen on the camera and
        /// read z as the distance from it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => (Vector3)(Vector2)transform.position + position / PixelsPerUnit;
    }

    public sealed class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            keywords.UnionWith(source.keywords);
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(1, 1, 1);
    }

    public sealed class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];

        public Material material;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class MeshRenderer : Component
    {
        public Material material;
    }

    public sealed class Sprite : Object
    {
        /// <summary>A blank sprite that only has a name.</summary>
        public Sprite(string name) => this.name = name;
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    /// <summary>Hands on to Newtonsoft.Json with Unity's rules: public or [SerializeField] fields only.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(System.Type type) =>
                Cloner.SerializedFields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(System.Type type)
        {
        }
    }
}
