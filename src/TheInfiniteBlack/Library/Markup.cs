using System.Text;

namespace TheInfiniteBlack.Library {
    /// <summary>
    /// The library's text markup and its conversion to the UI's colour codes. Library text marks a
    /// colour span as &lt;c=rrggbb&gt;…&lt;/c&gt; and bold as &lt;b&gt;…&lt;/b&gt;; GetNGUI rewrites
    /// these in place to [rrggbb]…[-] and [b]…[/b], and the codes [g] and [r] to the good and bad
    /// colours.
    /// </summary>
    public static class Markup {
        public const string Bold = "<b>";
        public const string EndBold = "</b>";
        public const string EndColor = "</c>";

        /// <summary>
        /// The UI colours the short codes [g] (good, as item pros) and [r] (bad, as cons) stand for.
        /// </summary>
        public const string Good = "[00ff00]";
        public const string Bad = "[ff4400]";

        /// <summary>
        /// Opening tag of a colour span, e.g. Color("ff0000") is "&lt;c=ff0000&gt;".
        /// </summary>
        public static string Color(string rrggbb) {
            return "<c=" + rrggbb + ">";
        }

        /// <summary>
        /// Appends text wrapped in a colour span.
        /// </summary>
        public static void AppendColored(StringBuilder sb, string rrggbb, string text) {
            sb.Append(Color(rrggbb)).Append(text).Append(EndColor);
        }

        /// <summary>
        /// Rewrites the library markup in the builder to the UI's codes.
        /// </summary>
        public static void GetNGUI(this StringBuilder sb) {
            var text = sb.ToString();
            var result = new StringBuilder(text.Length);
            var i = 0;
            while (i < text.Length) {
                if (text[i] == '<') {
                    if (string.CompareOrdinal(text, i, "<c=", 0, 3) == 0 && i + 10 <= text.Length && text[i + 9] == '>') {
                        result.Append('[').Append(text, i + 3, 6).Append(']');
                        i += 10;
                        continue;
                    }
                    if (string.CompareOrdinal(text, i, EndColor, 0, EndColor.Length) == 0) {
                        result.Append("[-]");
                        i += EndColor.Length;
                        continue;
                    }
                    if (string.CompareOrdinal(text, i, Bold, 0, Bold.Length) == 0) {
                        result.Append("[b]");
                        i += Bold.Length;
                        continue;
                    }
                    if (string.CompareOrdinal(text, i, EndBold, 0, EndBold.Length) == 0) {
                        result.Append("[/b]");
                        i += EndBold.Length;
                        continue;
                    }
                }
                if (text[i] == '[' && i + 2 < text.Length && text[i + 2] == ']' && (text[i + 1] == 'g' || text[i + 1] == 'r')) {
                    result.Append(text[i + 1] == 'g' ? Good : Bad);
                    i += 3;
                    continue;
                }
                result.Append(text[i]);
                i++;
            }
            sb.Clear().Append(result);
        }
    }
}
