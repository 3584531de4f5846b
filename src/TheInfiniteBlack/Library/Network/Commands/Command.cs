/*
 * Splits one protocol line at Protocol.Separator into a name and argument fields, and reads those
 * fields back by index as text, int, float or bool. ToString joins them again with the same
 * separator, so a parsed command prints back as its line.
 */
using System;

namespace TheInfiniteBlack.Library.Network.Commands {
    /// <summary>
    /// A message from the server: its name and its fields, parsed from one line.
    /// </summary>
    public class Command {
        private static readonly string[] NoArgs = new string[0];

        public Command(string name, string[] args) {
            Name = name;
            // A null array becomes the shared empty one, so Args is never null and the bounds
            // check in GetString always works.
            Args = args ?? NoArgs;
        }

        public string Name { get; private set; }

        public string[] Args { get; private set; }

        public static Command Parse(string line) {
            // Split always returns at least one field, so args has length zero or more. An empty
            // line gives Name "" and no args, and adjacent separators give empty fields.
            var fields = line.Split(Protocol.Separator);
            var args = new string[fields.Length - 1];
            Array.Copy(fields, 1, args, 0, args.Length);
            return new Command(fields[0], args);
        }

        /// <summary>
        /// Field i after the name; a missing field throws FormatException.
        /// </summary>
        public string GetString(int i) {
            if (i < 0 || i >= Args.Length) {
                throw new FormatException(string.Format("{0} has no field {1}", Name, i));
            }
            return Args[i];
        }

        public int GetInt(int i) {
            return Protocol.ParseInt(GetString(i));
        }

        public float GetFloat(int i) {
            return Protocol.ParseFloat(GetString(i));
        }

        public bool GetBool(int i) {
            return Protocol.ParseBool(GetString(i));
        }

        public override string ToString() {
            // With no args only the name is printed, with no trailing separator.
            return Args.Length == 0 ? Name : Name + Protocol.Separator + string.Join(Protocol.Separator.ToString(), Args);
        }
    }
}
