// Stand-in for FullSerializer's fsIgnore attribute, which keeps a member out of its output.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class fsIgnoreAttribute : Attribute { }
}
