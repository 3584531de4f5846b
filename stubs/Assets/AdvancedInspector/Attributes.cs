// Stand-in for the AdvancedInspector add-on: the inspector attributes the code uses (no editor here,
// so they only carry their values).
using System;

namespace AdvancedInspector {
    /// <summary>Marks a class as drawn by the advanced inspector.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public class AdvancedInspectorAttribute : Attribute {
        public bool InspectDefaultItems { get; set; }
    }

    /// <summary>Shows a member in the inspector at the given priority.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute {
        /// <summary>The member shows only while this method returns true.</summary>
        public string MethodName { get; set; }
        public InspectAttribute(int priority) { }
    }

    /// <summary>Whether a collection member can be folded open in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ExpandableAttribute : Attribute {
        public ExpandableAttribute(bool expandable) { }
    }

    /// <summary>Limits the values offered for a member to those the named method returns.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RestrictAttribute : Attribute {
        public RestrictAttribute(string methodName) { }
    }

    /// <summary>Shows a member without letting it be edited.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute { }

    /// <summary>Puts a member in a named, optionally collapsible group.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class GroupAttribute : Attribute {
        public string Name { get; private set; }
        public int Priority { get; set; }
        public bool Expandable { get; set; } = true;
        public GroupAttribute(string name) { Name = name; }
    }

    /// <summary>Names the method that creates a new list element in the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConstructorAttribute : Attribute {
        public ConstructorAttribute(string methodName) { }
    }

    public delegate void GenericEventHandler();

    /// <summary>An object that tells the inspector its data changed.</summary>
    public interface IDataChanged {
        event GenericEventHandler OnDataChanged;
        void DataChanged();
    }
}
