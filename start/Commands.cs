using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The start's input lines, as the engine would pass taps and typing to the components.
    /// </summary>
    public static class Commands {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Runs one line and returns what it prints; frames(n) runs n frames.
        /// </summary>
        public static string Run(string line, Action<int> frames) {
            var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0]) {
                case "show":
                    return Show();
                case "frames":
                    frames(int.Parse(parts[1], CultureInfo.InvariantCulture));
                    return "";
                case "call": {
                    // An argument in quotes may hold spaces ("Earth Jump").
                    var result = Call(parts[1], parts.Length > 2 ? Regex.Matches(parts[2], "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray() : new string[0]);
                    frames(1);
                    return result == null ? "" : result + "\n";
                }
                case "set":
                    Set(parts[1], parts.Length > 2 ? parts[2] : "");
                    frames(1);
                    return "";
                case "add":
                    Add(parts[1], parts.Length > 2 ? parts[2] : null);
                    return "";
                default:
                    throw new ArgumentException("unknown command: " + parts[0]);
            }
        }

        /// <summary>
        /// Every active label's and input's text and every active button and toggle, by object path.
        /// </summary>
        public static string Show() {
            var sb = new StringBuilder();
            // An input shows its value through its label; the value is printed once, with the input
            // (a disabled input's label is printed as a label).
            var inputLabels = new HashSet<UILabel>(UnityEngine.Object.FindObjectsOfType<UIInput>(true).Where(i => i.enabled).Select(i => i.label));
            foreach (var go in Engine.AllObjects.Where(o => o.activeInHierarchy)) {
                var hidden = Hidden(go.transform) ? " (hidden)" : "";
                var path = Path(go.transform);
                foreach (var c in go.GetComponents<MonoBehaviour>()) {
                    if (!c.enabled) {
                        continue;
                    }
                    if (c is UILabel label && !inputLabels.Contains(label)) {
                        sb.AppendLine($"{path}{hidden}: \"{label.text}\"");
                    }
                    else if (c is UIInput i) {
                        sb.AppendLine($"{path}{hidden} [input]: \"{i.value}\"");
                    }
                    else if (c is UIToggle t) {
                        sb.AppendLine($"{path}{hidden} [toggle {(t.value ? "on" : "off")}]");
                    }
                    else if (c is UIButton button) {
                        sb.AppendLine($"{path}{hidden} [button{(button.isEnabled ? "" : ", disabled")}]");
                    }
                    else if (c is Spellbook.Unity.SBUI.SBUIButton sbButton) {
                        sb.AppendLine($"{path}{hidden} [button{(sbButton.isEnabled ? "" : ", disabled")}]");
                    }
                }
            }
            sb.Append(MapView.Around());
            return sb.ToString();
        }

        public static string Path(Transform t) {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        /// <summary>
        /// A widget is not seen when it or a parent is fully transparent.
        /// </summary>
        private static bool Hidden(Transform t) {
            for (; t != null; t = t.parent) {
                var rect = t.GetComponent<UIRect>();
                if (rect != null && rect.alpha <= 0f) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls Component[.field...].Method with the arguments converted to its parameters. A method
        /// taking only an object[] (a dialog's Show) gets every argument: a Component.member path's
        /// value, else a whole number, else the text.
        /// </summary>
        public static object Call(string target, string[] args) {
            var names = target.Split('.');
            var owner = Walk(names, names.Length - 1);
            MethodInfo method = null;
            // Private handlers of a base class (a card's OnPress) are found too, and a static class's methods.
            for (var t = owner as Type ?? owner.GetType(); t != null && method == null; t = t.BaseType) {
                method = t.GetMethods(Members | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == names[names.Length - 1] && m.GetParameters().Length == args.Length);
            }
            var arrayMethod = method ?? owner.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == names[names.Length - 1] && m.GetParameters().Length == 1);
            if (arrayMethod != null && arrayMethod.GetParameters().Length == 1 && arrayMethod.GetParameters()[0].ParameterType == typeof(object[])) {
                return arrayMethod.Invoke(owner, new object[] { args.Select(Value).ToArray() });
            }
            if (method == null) {
                throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
            }
            var ps = method.GetParameters();
            var values = new object[args.Length];
            for (var i = 0; i < args.Length; i++) {
                values[i] = Convert(args[i], ps[i].ParameterType);
            }
            // A touch's events come with the touch state the toolkit sets (UICamera.currentTouch).
            if (owner is Component component && (method.Name == "OnPress" || method.Name.StartsWith("OnDrag"))) {
                UICamera.SetTouch(component.gameObject, method.Name, values.FirstOrDefault());
            }
            return method.Invoke(method.IsStatic ? null : owner, values);
        }

        /// <summary>
        /// Adds the component on a new object of its name (under the named object, if given), as a
        /// developer drops one into the running scene: its fields keep their defaults until set,
        /// and its serializable plain-class, array and list fields get an empty instance, as the editor
        /// gives them. "A,B" adds B on the same object.
        /// </summary>
        public static Component Add(string type, string parent) {
            var types = type.Split(',').Select(name => typeof(TheInfiniteBlack.Unity.TibProxy).Assembly.GetTypes().FirstOrDefault(c => c.Name == name && typeof(Component).IsAssignableFrom(c))
                ?? throw new ArgumentException("no component type " + name)).ToList();
            var go = new GameObject(types[0].Name);
            go.SetActive(false);
            if (parent != null) {
                go.transform.SetParent(Named(parent).transform, false);
            }
            var component = go.AddComponent(types[0]);
            foreach (var t in types) {
                Fill(go.GetComponent(t) ?? go.AddComponent(t));
            }
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Gives the unset serializable plain-class, array and list fields an empty instance.
        /// </summary>
        private static object Fill(object target) {
            foreach (var f in Builder.SerializedFields(target.GetType()).Where(f => f.GetValue(target) == null && (f.FieldType.IsArray || IsEntry(f.FieldType)))) {
                f.SetValue(target, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Fill(Activator.CreateInstance(f.FieldType)));
            }
            return target;
        }

        /// <summary>
        /// A serializable plain class (or a list), which the editor gives an instance of.
        /// </summary>
        private static bool IsEntry(Type type) {
            return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// Sets Component[.field...].member to the value, through its setter as a user's input would.
        /// </summary>
        public static void Set(string target, string value) {
            var names = target.Split('.');
            var owner = Walk(names, names.Length - 1);
            var member = Member(owner.GetType(), names[names.Length - 1]);
            if (member is FieldInfo field) {
                field.SetValue(owner, Convert(value, field.FieldType));
            }
            else {
                var prop = (PropertyInfo)member;
                prop.SetValue(owner, Convert(value, prop.PropertyType));
            }
        }

        /// <summary>
        /// The first names[0] component (active ones first, prefabs last), then its members down to count.
        /// "Type[object]" takes the component on the object of that name, "Type[object]#n" (or
        /// "Type#n") the n-th of them. The static class of the engine of that name (Input) stands for itself.
        /// </summary>
        private static object Walk(string[] names, int count) {
            var nth = names[0].Split('#');
            var parts = nth[0].TrimEnd(']').Split('[');
            var components = Engine.AllObjects.SelectMany(o => o.GetComponents<Component>())
                .Where(c => c.GetType().Name == parts[0] && (parts.Length == 1 || c.gameObject.name == parts[1]))
                .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : Path(c.transform).StartsWith("Prefabs/") ? 2 : 1)
                .ToList();
            // A static class of the engine (Input) stands for itself: its static members are called.
            var type = typeof(GameObject).Assembly.GetType("UnityEngine." + parts[0]);
            if (components.Count == 0 && (type == null || !type.IsAbstract)) {
                throw new ArgumentException("no component " + names[0]);
            }
            object current = components.Count > 0 ? components[nth.Length > 1 ? int.Parse(nth[1], CultureInfo.InvariantCulture) - 1 : 0] : type;
            for (var i = 1; i < count; i++) {
                // An array's or list's entry is picked by its index (filters.0).
                int index;
                if (current is System.Collections.IList list && int.TryParse(names[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) {
                    current = list[index];
                    continue;
                }
                var member = Member(current.GetType(), names[i]);
                current = member is FieldInfo field ? field.GetValue(current) : ((PropertyInfo)member).GetValue(current);
            }
            return current;
        }

        private static object Value(string text) {
            int number;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
                return number;
            }
            var names = text.Split('.');
            return names.Length > 1 ? Walk(names, names.Length) : text;
        }

        /// <summary>
        /// The field, or else the property, of that name on the type or a base type.
        /// </summary>
        private static MemberInfo Member(Type type, string name) {
            for (var t = type; t != null; t = t.BaseType) {
                var member = (MemberInfo)t.GetField(name, Members | BindingFlags.Static | BindingFlags.DeclaredOnly) ?? t.GetProperty(name, Members | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (member != null) {
                    return member;
                }
            }
            throw new ArgumentException("no member " + name + " on " + type.Name);
        }

        /// <summary>
        /// The object of that name; "name#n" is the n-th of that name.
        /// </summary>
        private static GameObject Named(string text) {
            var nth = text.Split('#');
            return Engine.AllObjects.Where(o => o.name == nth[0]).ElementAtOrDefault(nth.Length > 1 ? int.Parse(nth[1], CultureInfo.InvariantCulture) - 1 : 0) ?? throw new ArgumentException("no object " + text);
        }

        /// <summary>
        /// Text to a parameter's type; an object type is looked up by object name, an array or list
        /// is made from comma-separated items, a Vector2 from "x,y".
        /// </summary>
        private static object Convert(string text, Type type) {
            if (type == typeof(string)) {
                return text;
            }
            if (type == typeof(Vector2)) {
                var xy = text.Split(',');
                return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            }
            if (type.IsEnum) {
                return Enum.Parse(type, text, true);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
                var go = Named(text);
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                // A list from comma-separated items; a list of plain entries gets an empty entry per item.
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => IsEntry(element) ? Fill(Activator.CreateInstance(element)) : Convert(item, element)).ToArray();
                var array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
