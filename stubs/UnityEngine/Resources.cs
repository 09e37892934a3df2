// Stand-in for the Unity engine: Resources (blank placeholder prefabs and art, data files) and Instantiate's copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        public const int PlaceholderCount = 8;
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T) Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            // This stub loads a path as a GameObject, unlike Unity's untyped Resources.Load, which
            // returns the first asset of any type found at that path.
            return Load(path, typeof(GameObject));
        }

        private static Object Load(string path, Type type)
        {
            if (!loaded.TryGetValue((path, type), out var asset))
            {
                // Any path that is not a TextAsset gets a freshly made placeholder here, so this
                // never gives null, unlike Unity, which returns null for an asset that does not
                // exist. A TextAsset with no matching file still gives null.
                asset = type == typeof(TextAsset) ? ReadText(path) : Placeholders.Make(type, Path.GetFileName(path));
                loaded[(path, type)] = asset;
            }
            return asset;
        }

        // One blank per file the data folder holds at path (the editor's assets, by name), or PlaceholderCount.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // A folder that does not exist still yields PlaceholderCount blanks here, where
            // Unity's LoadAll gives an empty array.
            var dir = Path.Combine(Environment.GetEnvironmentVariable("FENIX_RESOURCES_DIR") ?? "Resources", path);
            var names = Directory.Exists(dir)
                ? Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).ToList()
                : Enumerable.Range(0, PlaceholderCount).Select(i => i.ToString()).ToList();
            return names.Select(name => Load<T>(path + "/" + name)).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            FrameLoop.Post(() => request.Finish(Load<T>(path)));
            return request;
        }

        /// <summary>
        /// The empty body frees nothing in this stub, unlike Unity, which unloads the asset from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object asset)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is finished before it is returned and releases nothing in this stub,
            // unlike Unity, which frees unused assets over later frames.
            var operation = new AsyncOperation();
            operation.Finish();
            return operation;
        }

        // Data files live under FENIX_RESOURCES_DIR, by their Resources path with any extension.
        private static TextAsset ReadText(string path)
        {
            var folder = Environment.GetEnvironmentVariable("FENIX_RESOURCES_DIR") ?? "Resources";
            var full = Path.Combine(folder, path);
            var dir = Path.GetDirectoryName(full);
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Concat(File.Exists(full) ? new[] {full} : new string[0]).FirstOrDefault()
                : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) {name = Path.GetFileName(path)};
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private float loaded;

        public bool isDone { get; private set; }

        public float progress
        {
            get => isDone ? 1 : loaded;
            internal set => loaded = value;
        }

        internal void Finish()
        {
            isDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal void Finish(Object loaded)
        {
            asset = loaded;
            Finish();
        }
    }

    // Builds blank prefabs: a game object with the component, its serialized object fields filled with
    // placeholder children (or blank art), recursively; arrays and lists get Resources.PlaceholderCount items,
    // or one per value of the item's first enum field, item i with each enum field set to the enum's i-th
    // value, as an editor sets one item per value. A field of an abstract component type gets the first
    // concrete subclass from the type's own library, an array of them one of each. An object made for one
    // of the game's own components also carries an Animator and a Graphic (an Image), as the game's views
    // find them there; so does a Button, as a button made in the editor draws with one.
    internal static class Placeholders
    {
        private static readonly Dictionary<Type, List<Type>> concrete = new Dictionary<Type, List<Type>>();
        private static readonly Dictionary<Assembly, Type[]> types = new Dictionary<Assembly, Type[]>();

        internal static Object Make(Type type, string name)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                return Blank(type, name);
            }
            var go = new GameObject(name, true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Fill(go, type, new List<Type>());
            }
            return go;
        }

        private static Object Blank(Type type, string name)
        {
            if (type.IsAbstract)
            {
                type = type == typeof(Texture) ? typeof(Texture2D) : null;
            }
            if (type == null)
            {
                return null;
            }
            var asset = (Object) Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static Component Fill(GameObject go, Type type, List<Type> path)
        {
            var component = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
            if (type.Assembly != typeof(Object).Assembly && go.GetComponent<Animator>() == null)
            {
                go.AddComponent<Animator>();
            }
            if ((type.Assembly != typeof(Object).Assembly || type == typeof(UI.Button)) && go.GetComponent<UI.Graphic>() == null)
            {
                go.AddComponent<UI.Image>();
            }
            path.Add(type);
            FillFields(component, go, path, "");
            path.RemoveAt(path.Count - 1);
            return component;
        }

        private static IEnumerable<FieldInfo> Serialized(Type type)
        {
            return Copies.Fields(type).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        // Children made for a plain (non-Unity) object's fields are named prefix + field name.
        private static void FillFields(object target, GameObject go, List<Type> path, string prefix)
        {
            foreach (var field in Serialized(target.GetType()))
            {
                var value = field.GetValue(target);
                if (field.FieldType.IsValueType && Copies.IsPlainSerializable(field.FieldType) && !path.Contains(field.FieldType))
                {
                    path.Add(field.FieldType);
                    FillFields(value, go, path, prefix + field.Name + ".");
                    path.RemoveAt(path.Count - 1);
                    field.SetValue(target, value);
                }
                else if (value == null || value is IList list && list.Count == 0)
                {
                    var made = Value(field.FieldType, prefix + field.Name, go, path);
                    if (made != null)
                    {
                        field.SetValue(target, made);
                    }
                }
            }
        }

        private static object Value(Type type, string name, GameObject go, List<Type> path)
        {
            var element = Copies.ElementType(type);
            if (element != null)
            {
                var kinds = element.IsAbstract ? Concrete(element) : Enumerable.Repeat(element, Count(element)).ToList();
                var items = kinds.Select((kind, i) => Numbered(Value(kind, name + i, go, path), i)).ToList();
                if (items.Count == 0 || items.Any(item => item == null))
                {
                    return null;
                }
                var array = Array.CreateInstance(element, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                type = type.IsAbstract ? Concrete(type).FirstOrDefault() : type;
                if (type == null || path.Contains(type) || path.Count > 12)
                {
                    return null;
                }
                var child = new GameObject(name, true);
                child.transform.SetParent(go.transform, false);
                if (type == typeof(GameObject) && name.EndsWith("Prefab"))
                {
                    // A prefab field's blank keeps an animated first child, as the game's effects spawn one.
                    new GameObject("animated", true).AddComponent<Animator>().transform.SetParent(child.transform, false);
                }
                return type == typeof(GameObject) ? (object) child : Fill(child, type, path);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Blank(type, name);
            }
            if (Copies.IsPlainSerializable(type) && !path.Contains(type))
            {
                var plain = Activator.CreateInstance(type, true);
                path.Add(type);
                FillFields(plain, go, path, name + ".");
                path.RemoveAt(path.Count - 1);
                return plain;
            }
            return null;
        }

        // Items with an enum field come one per value of the first one.
        private static int Count(Type kind)
        {
            var field = Serialized(kind).FirstOrDefault(f => f.FieldType.IsEnum);
            return field == null ? Resources.PlaceholderCount : Enum.GetValues(field.FieldType).Length;
        }

        private static object Numbered(object item, int index)
        {
            if (item != null)
            {
                foreach (var field in Serialized(item.GetType()).Where(f => f.FieldType.IsEnum))
                {
                    var values = Enum.GetValues(field.FieldType);
                    field.SetValue(item, values.GetValue(index % values.Length));
                }
            }
            return item;
        }

        private static List<Type> Concrete(Type type)
        {
            if (!concrete.TryGetValue(type, out var list))
            {
                if (!types.TryGetValue(type.Assembly, out var all))
                {
                    types[type.Assembly] = all = type.Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericTypeDefinition).OrderBy(t => t.FullName).ToArray();
                }
                list = all.Where(type.IsAssignableFrom).ToList();
                concrete[type] = list;
            }
            return list;
        }
    }

    // Object.Instantiate: copies a game object tree, its components' serialized fields, with references
    // inside the tree pointed at the copies, then wakes the copy as a scene object.
    internal static class Copies
    {
        private static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject || original is Component)
            {
                var source = original as GameObject ?? ((Component) original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                foreach (var go in copy.Tree())
                {
                    go.isAsset = false;
                }
                copy.transform.SetParent(parent, false);
                return (Object) map[original];
            }
            var asset = (Object) Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, asset, new Dictionary<object, object>());
            asset.name = original.name + "(Clone)";
            return asset;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, true);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var made = (Component) Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            copy.SetActiveQuietly(source.activeSelf);
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in Fields(source.GetType()))
            {
                if (TryCopy(field.GetValue(source), field.FieldType, map, out var value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value is Object target)
            {
                copy = map.TryGetValue(target, out var mapped) ? mapped : target;
                return true;
            }
            // A null field of a [Serializable] class stays null in the copy here, whereas Unity's
            // serializer gives the copy a new default instance.
            if (value == null || type.IsValueType && !IsPlainSerializable(type) || type == typeof(string))
            {
                return value == null ? Copyable(type) : true;
            }
            var element = ElementType(type);
            if (element != null && Copyable(element))
            {
                var items = ((IEnumerable) value).Cast<object>().Select(item => TryCopy(item, element, map, out var c) ? c : null).ToArray();
                var array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                copy = type.IsArray ? array : Activator.CreateInstance(type, array);
                return true;
            }
            if (IsPlainSerializable(type))
            {
                copy = value.GetType().IsValueType ? Activator.CreateInstance(value.GetType()) : Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        private static bool Copyable(Type type)
        {
            var element = ElementType(type);
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
                   IsPlainSerializable(type) || element != null && Copyable(element);
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        // Classes and structs of the game's own serialized data.
        internal static bool IsPlainSerializable(Type type)
        {
            return (type.IsClass || type.IsValueType && !type.IsPrimitive && !type.IsEnum) && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) &&
                   !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly &&
                   (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        // Serialized fields: public or [SerializeField], plus the stand-ins' own state; never [NonSerialized] or readonly.
        internal static List<FieldInfo> Fields(Type type)
        {
            if (!fields.TryGetValue(type, out var list))
            {
                list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly &&
                                    (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)));
                }
                fields[type] = list;
            }
            return list;
        }
    }
}
