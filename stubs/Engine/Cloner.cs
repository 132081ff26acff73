// Stand-in for the engine's Instantiate: copies a hierarchy and its serialized fields, pointing inner references at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = Engine.loading;
            Engine.loading = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                if (source.transform.parent != null && parent == null)
                {
                    copy.transform.position = source.transform.position;
                    copy.transform.rotation = source.transform.rotation;
                    copy.transform.localScale = source.transform.lossyScale;
                }
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, pair.Value, c.GetType(), map);
                if (parent != null)
                    copy.transform.SetParent(parent, false);
            }
            finally
            {
                Engine.loading = wasLoading;
            }
            Engine.HierarchyChanged(copy, false);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            Transform from = source.transform;
            var copy = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelfValue = source.activeSelfValue;
            copy.layer = source.layer;
            copy.tag = source.tag;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
                ((RectTransform)to).sizeDelta = rect.sizeDelta;
            map[source] = copy;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(clone);
                if (c is Behaviour b)
                    ((Behaviour)clone).enabled = b.enabled;
                map[c] = clone;
            }
            foreach (Transform child in from.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map).transform;
                childCopy.parentValue = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        // Copies the fields the engine serializes: all of its own components' state, and a script's public or [SerializeField] fields.
        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))))
                        continue;
                    object value = Convert(f.GetValue(source), f.FieldType, engine, map);
                    if (value != Skip)
                        f.SetValue(target, value);
                }
            }
        }

        static object Convert(object value, Type declared, bool engine, Dictionary<object, object> map)
        {
            // This uses the value's runtime type, so a subclass instance stays a subclass; Unity's
            // serializer, without SerializeReference, rebuilds such a field as its declared type.
            Type type = value?.GetType() ?? declared;
            if (value is Object o)
                return map.TryGetValue(o, out object copy) ? copy : o;
            // A null field stays null in this stub, whereas Unity's serializer has no null for
            // serializable classes, arrays or lists and gives the clone an empty instance instead.
            if (value == null || value is string || type.IsPrimitive || type.IsEnum)
                return value;
            if (type.IsValueType)
                return engine || type.Assembly == EngineAssembly || type.IsSerializable ? value : Skip;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(Element(array.GetValue(i), type.GetElementType(), engine, map), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    result.Add(Element(item, type.GetGenericArguments()[0], engine, map));
                return result;
            }
            if (type.IsSerializable && !(value is Delegate) && type.Assembly != typeof(object).Assembly)
            {
                object result = Activator.CreateInstance(type, true);
                CopyFields(value, result, type, map);
                return result;
            }
            return engine ? value : Skip;
        }

        static object Element(object value, Type declared, bool engine, Dictionary<object, object> map)
        {
            object converted = Convert(value, declared, engine, map);
            return converted == Skip ? null : converted;
        }
    }
}
