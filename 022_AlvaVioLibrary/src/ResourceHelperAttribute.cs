using System;

namespace AlvaVio.Library
{
    /// <summary>
    /// Where localized texts of a class come from: on the class the resource type, on a member
    /// the resource name (Name) and the group it belongs to (ResourceTag).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public class ResourceHelperAttribute : Attribute
    {
        public ResourceHelperAttribute()
        {
        }

        public ResourceHelperAttribute(Type resourceType)
        {
            ResourceType = resourceType;
        }

        public Type ResourceType { get; set; }

        public string Name { get; set; }

        public string ResourceTag { get; set; }
    }
}
