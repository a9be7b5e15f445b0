using System;

namespace SelreFen.IO.Profile
{
    /// <summary>
    /// Marks a property that iProfile.Load and Save store under the class name and the property
    /// name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class iProfileBindingAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a class whose properties carry iProfileKeyAttribute and are kept through
    /// iProfile.Load(profile, this) and iProfile.Save(profile, this).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class iProfileContractAttribute : Attribute
    {
    }

    /// <summary>
    /// The section and key under which iProfile.Load and Save keep a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class iProfileKeyAttribute : Attribute
    {
        public string Section { get; set; }

        public string Key { get; set; }
    }
}
