using System;
using System.Reflection;

namespace SelreFen.Application.Core
{
    /// <summary>
    /// The description of an enum value, mostly the key of its display text in the string
    /// resources, e.g. [EnumDescription("HART_PV")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDescriptionAttribute : Attribute
    {
        private string _Description;
        public string Description
        {
            get { return _Description; }
        }

        public EnumDescriptionAttribute(string description)
        {
            _Description = description;
        }
    }

    public static class EnumDescription
    {
        /// <summary>
        /// The EnumDescription of the value; a value without one (or not a named value) gives its
        /// name, null gives an empty string.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;
            // Aliases share a value, so every field of the value is looked at for the attribute.
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (value.Equals(field.GetValue(null)))
                {
                    object[] attributes = field.GetCustomAttributes(typeof(EnumDescriptionAttribute), false);
                    if (attributes.Length > 0)
                        return ((EnumDescriptionAttribute)attributes[0]).Description;
                }
            }
            return value.ToString();
        }
    }
}
