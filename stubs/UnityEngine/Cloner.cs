// Stand-in for Unity: Instantiate. A copy of an object's hierarchy with its serialized fields, in which references to objects
// inside the copied hierarchy point at their copies (as Unity's instantiation does); assets and outside objects stay shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        // Engine bookkeeping that a copy gets fresh, not copied.
        private static readonly HashSet<string> _engineFields = new HashSet<string> { "_id", "_destroyed", "_gameObject", "_awoken", "_onEnabled", "_started", "_children", "_parent", "_components", "_scene", "<transform>k__BackingField" };

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement) where T : Object
        {
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, new Dictionary<Object, Object>());
                copy.name = asset.name + "(Clone)";
                return (T)(Object)copy;
            }
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            string building = Engine.BuildingScene;
            Engine.BuildingScene = Engine.BuildingScene ?? Engine.ActiveScene;
            GameObject clone;
            try
            {
                clone = CopyTree(root, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component component && !(component is Transform))
                    {
                        CopyFields(component, (Component)pair.Value, map);
                    }
                }
            }
            finally
            {
                Engine.BuildingScene = building;
            }
            clone.name = root.name + "(Clone)";
            Transform t = clone.transform;
            if (placement != null)
            {
                t.SetParentQuietly(parent);
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
            }
            else if (worldPositionStays && parent != null)
            {
                t.SetParentQuietly(parent);
                // Only the world position is carried over here; Unity, asked to keep world space,
                // also keeps the world rotation and scale.
                t.position = root.transform.position;
            }
            else
            {
                t.SetParentQuietly(parent);
            }
            Engine.Refresh(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy._activeSelf = source._activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            CopyTransform(source.transform, copy.transform);
            foreach (Component component in source._components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added._gameObject = copy;
                copy._components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentQuietly(copy.transform);
                CopyTransform(child, childCopy.transform);
            }
            return copy;
        }

        private static void CopyTransform(Transform source, Transform copy)
        {
            copy.localPosition = source.localPosition;
            copy.localRotation = source.localRotation;
            copy.localScale = source.localScale;
            if (source is RectTransform rect && copy is RectTransform copyRect)
            {
                copyRect.sizeDelta = rect.sizeDelta;
            }
        }

        private static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            bool engine = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_engineFields.Contains(field.Name) || !(engineType || engine && field.Name.EndsWith("k__BackingField") || IsSerialized(field)))
                    {
                        continue;
                    }
                    field.SetValue(copy, CopyValue(field.GetValue(source), map));
                }
            }
        }

        // What Unity serializes: public or [SerializeField] fields, not static, readonly or [NonSerialized].
        private static bool IsSerialized(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)) && (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                   && !typeof(Delegate).IsAssignableFrom(field.FieldType);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null field of a [Serializable] class stays null in the copy here, whereas
                // Unity's serializer gives the copy a new instance of that class.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate d:
                    return d.Target is Object target && map.TryGetValue(target, out Object newTarget) ? Delegate.CreateDelegate(d.GetType(), newTarget, d.Method) : d;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                // Any generic list is copied element by element here, while Unity serializes only
                // List<T> of serializable element types.
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            if (value is UnityEventBase || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                if (value is UnityEventBase unityEvent)
                {
                    ((UnityEventBase)copy).CopyListeners(unityEvent, d => (Delegate)CopyValue(d, map));
                }
                return copy;
            }
            // Any other value, such as a dictionary or an object of a class without
            // [Serializable], is shared with the original here, while Unity does not serialize
            // such fields and leaves the copy with its own initial value.
            return value;
        }
    }
}
