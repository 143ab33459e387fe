using App.Strings;
using RENTEREN.LicenseManager.Desktop.Net;

namespace AboutBox
{
    /// <summary>
    /// Five fixed resource paths that are built once and shared; they are built together on first
    /// use, so a bad entry breaks all five.
    /// </summary>
    static class ReasonTokens
    {
        public static ResourcePath FirstReasonToken => __FirstReasonToken;
        static readonly ResourcePath __FirstReasonToken = new ResourcePath(StringTable.StringEntry323());

        public static ResourcePath SecondReasonToken => __SecondReasonToken;
        static readonly ResourcePath __SecondReasonToken = new ResourcePath(StringTable.StringEntry324());

        public static ResourcePath ThirdReasonToken => __ThirdReasonToken;
        static readonly ResourcePath __ThirdReasonToken = new ResourcePath(StringTable.StringEntry325());

        public static ResourcePath FourthReasonToken => __FourthReasonToken;
        static readonly ResourcePath __FourthReasonToken = new ResourcePath(StringTable.StringEntry326());

        public static ResourcePath FifthReasonToken => __FifthReasonToken;
        static readonly ResourcePath __FifthReasonToken = new ResourcePath(StringTable.StringEntry327());
    }
}
