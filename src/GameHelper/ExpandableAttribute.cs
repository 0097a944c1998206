using System;

namespace GameHelper
{
    /// <summary>
    /// Marks a field whose referenced asset is shown expanded in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ExpandableAttribute : Attribute
    {
    }
}
