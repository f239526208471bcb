// Stand-in for Unity: Instantiate copies a hierarchy as Unity's serializer does. Public and
// [SerializeField] fields are copied (serializable classes, arrays and lists deep), other fields
// are not, and references to objects inside the copied hierarchy point at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            // A null original throws NullReferenceException here, unlike Unity, which throws
            // ArgumentException saying the object to instantiate is null.
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Host.Build(() =>
            {
                copy = CopyObjects(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform).ToList())
                    foreach (var field in SerializedFields(pair.Key.GetType()))
                        field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map));
                copy.transform.SetParent(parent, false);
                if (place is { } p)
                {
                    copy.transform.position = p.position;
                    copy.transform.rotation = p.rotation;
                }
            }, () => copy);
            return original is GameObject ? copy as T : (T)map[original];
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : System.Type.EmptyTypes);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => c is not Transform))
                map[component] = copy.AddComponent(component.GetType());
            foreach (var child in source.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Copy(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            var type = value.GetType();
            // A struct is returned as it is, so object references held inside a serializable
            // struct keep pointing at the original hierarchy, unlike Unity, which remaps them to
            // the copies as it does for class fields.
            if (type.IsValueType || type == typeof(string)) return value;
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            foreach (var field in SerializedFields(type))
                field.SetValue(instance, Copy(field.GetValue(value), map));
            return instance;
        }

        /// <summary>The fields Unity's serializer keeps: public or [SerializeField], of a serializable type.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(System.Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        && IsSerializable(field.FieldType))
                        yield return field;
        }

        static bool IsSerializable(System.Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.Namespace?.StartsWith("System") == true) return false;
            return type.Namespace == "UnityEngine" && type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
