using System.Collections.Generic;

namespace AboutBox
{
    internal static class SupportedCultures
    {
        /// <summary>
        /// A new list and new CultureInfo objects are built on every call. Order is the display
        /// order.
        /// </summary>
        public static IEnumerable<System.Globalization.CultureInfo> GetSupportedCultures()
            => new List<System.Globalization.CultureInfo>()
            {
                new System.Globalization.CultureInfo("de-DE"),
                new System.Globalization.CultureInfo("en-US"),
                new System.Globalization.CultureInfo("es-US"),
                new System.Globalization.CultureInfo("es-ES"),
                new System.Globalization.CultureInfo("fr-FR"),
                new System.Globalization.CultureInfo("fr-CA"),
                new System.Globalization.CultureInfo("id-ID"),
                new System.Globalization.CultureInfo("it-IT"),
                new System.Globalization.CultureInfo("ko-KR"),
                new System.Globalization.CultureInfo("zh-CN"),
            };
    }
}
