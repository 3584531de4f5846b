using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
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
                    var result = Call(parts[1], parts.Length > 2 ? parts[2].Split(' ') : new string[0]);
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
            var list = method ?? owner.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == names[names.Length - 1] && m.GetParameters().Length == 1);
            if (list != null && list.GetParameters().Length == 1 && list.GetParameters()[0].ParameterType == typeof(object[])) {
                return list.Invoke(owner, new object[] { args.Select(Value).ToArray() });
            }
            if (method == null) {
                throw new ArgumentException("no method " + target + " taking " + args.Length + " arguments");
            }
            var ps = method.GetParameters();
            var values = new object[args.Length];
            for (var i = 0; i < args.Length; i++) {
                values[i] = Convert(args[i], ps[i].ParameterType);
            }
            return method.Invoke(method.IsStatic ? null : owner, values);
        }

        /// <summary>
        /// Adds the component on a new object of its name (under the named object, if given), as a
        /// developer drops one into the running scene: its fields keep their defaults until set,
        /// and its serializable plain-class fields get an instance, as the editor gives them.
        /// </summary>
        public static Component Add(string type, string parent) {
            var t = typeof(TheInfiniteBlack.Unity.TibProxy).Assembly.GetTypes().FirstOrDefault(c => c.Name == type && typeof(Component).IsAssignableFrom(c));
            if (t == null) {
                throw new ArgumentException("no component type " + type);
            }
            var go = new GameObject(type);
            go.SetActive(false);
            if (parent != null) {
                go.transform.SetParent((Engine.AllObjects.FirstOrDefault(o => o.name == parent) ?? throw new ArgumentException("no object " + parent)).transform, false);
            }
            var component = go.AddComponent(t);
            foreach (var f in Builder.SerializedFields(t).Where(f => f.GetValue(component) == null && f.FieldType.IsClass && !f.FieldType.IsAbstract && f.FieldType != typeof(string)
                && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.FieldType.IsDefined(typeof(SerializableAttribute), false))) {
                f.SetValue(component, Activator.CreateInstance(f.FieldType));
            }
            go.SetActive(true);
            return component;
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
        /// "Type[object]" takes the component on the object of that name. The static class of the
        /// engine of that name (Input) stands for itself.
        /// </summary>
        private static object Walk(string[] names, int count) {
            var parts = names[0].TrimEnd(']').Split('[');
            var components = Engine.AllObjects.SelectMany(o => o.GetComponents<Component>())
                .Where(c => c.GetType().Name == parts[0] && (parts.Length == 1 || c.gameObject.name == parts[1]))
                .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : Path(c.transform).StartsWith("Prefabs/") ? 2 : 1)
                .ToList();
            // A static class of the engine (Input) stands for itself: its static members are called.
            var type = typeof(GameObject).Assembly.GetType("UnityEngine." + parts[0]);
            if (components.Count == 0 && (type == null || !type.IsAbstract)) {
                throw new ArgumentException("no component " + names[0]);
            }
            object current = components.Count > 0 ? components[0] : type;
            for (var i = 1; i < count; i++) {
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
        /// Text to a parameter's type; an object type is looked up by object name.
        /// </summary>
        private static object Convert(string text, Type type) {
            if (type == typeof(string)) {
                return text;
            }
            if (type.IsEnum) {
                return Enum.Parse(type, text, true);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
                var go = Engine.AllObjects.FirstOrDefault(o => o.name == text);
                if (go == null) {
                    throw new ArgumentException("no object " + text);
                }
                return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
