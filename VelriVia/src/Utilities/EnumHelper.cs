/*
 * Maps enum values to text from their DescriptionAttribute, falling back to the member name. It
 * maps such text back to a value by scanning every value of the type.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Utilities
{
    internal static class EnumHelper
    {
        internal static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            // A combined flags value or an undefined number has no field of that name, so a
            // formatted resource string is returned instead.
            if (field == null)
            {
                return ResourceFormatter.Format(ResourceStrings.GetString(51300));
            }
            DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), ConstantLookup.GetValue(1936) != 0);
            if (attributes == null || attributes.Length <= ConstantLookup.GetValue(1940))
            {
                return value.ToString();
            }
            else
            {
                // Only the first attribute found counts, and the text goes through
                // ResourceFormatter, so reverse lookups must pass the formatted text.
                return ResourceFormatter.Format(attributes[ConstantLookup.GetValue(1944)].Description);
            }
        }

        internal static Enum FindEnumByDescription(Type enumType, string description)
        {
            if (!string.IsNullOrEmpty(description))
            {
                foreach (Enum candidate in Enum.GetValues(enumType))
                {
                    // This is an ordinal, case-sensitive match, and members without a description
                    // match on their name because GetEnumDescription falls back to it.
                    if (description.Equals(GetEnumDescription(candidate)))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }
    }
}
