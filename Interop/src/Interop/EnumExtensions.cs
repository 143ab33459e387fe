/*
 * Turns an enum value into display text by reading the StringValueAttribute on its field and
 * resolving that resource id through ValueFormatter, falling back to the member name when no
 * attribute is present.
 */
namespace Interop
{
    using System;
    using System.Reflection;
    using ErrorCodes;

    /// <summary>
    /// Helps handling localization in enumerations
    /// </summary>
    internal static class EnumExtensions
    {
        /// <summary>
        /// Gets the enum description attribute.
        /// </summary>
        internal static string GetDescription(Enum value)
        {
            FieldInfo fieldInfo = value.GetType().GetField(value.ToString());
            // Undefined numeric values and combined flags have no matching field name.
            if (fieldInfo == null)
                return ValueFormatter.FromResourceId("Error_MultithreadingRaceCondition_1558");

            StringValueAttribute[] attribs = (StringValueAttribute[])fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false);
            if (attribs == null || attribs.Length <= 0)
                return value.ToString();

            return ValueFormatter.FromResourceId(attribs[0].DescriptionResourceId);
        }
    }
}
