// Stand-in for Rotorz' collections (Rotorz.Extras.Collections): the ordered dictionary, on .NET's own, and
// the editor's entry types.
using System;

namespace Rotorz.Extras.Collections
{
    public class OrderedDictionary<TKey, TValue> : System.Collections.Generic.OrderedDictionary<TKey, TValue> { }

    public class EditableEntry<T> { }

    [AttributeUsage(AttributeTargets.Class)]
    public class EditableEntryAttribute : Attribute
    {
        public EditableEntryAttribute(Type editableEntryType) { }
    }
}
