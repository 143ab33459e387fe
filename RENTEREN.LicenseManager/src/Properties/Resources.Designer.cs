using System.Runtime.CompilerServices;

namespace RENTEREN.LicenseManager.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RENTEREN.LicenseManager.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string String1
        {
            get
            {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }

        public static string String10
        {
            get
            {
                return ResourceManager.GetString("String10", resourceCulture);
            }
        }

        public static string String11
        {
            get
            {
                return ResourceManager.GetString("String11", resourceCulture);
            }
        }

        public static string String12
        {
            get
            {
                return ResourceManager.GetString("String12", resourceCulture);
            }
        }

        public static string String13
        {
            get
            {
                return ResourceManager.GetString("String13", resourceCulture);
            }
        }

        public static string String14
        {
            get
            {
                return ResourceManager.GetString("String14", resourceCulture);
            }
        }

        public static string String15
        {
            get
            {
                return ResourceManager.GetString("String15", resourceCulture);
            }
        }

        public static string String16
        {
            get
            {
                return ResourceManager.GetString("String16", resourceCulture);
            }
        }

        public static string String17
        {
            get
            {
                return ResourceManager.GetString("String17", resourceCulture);
            }
        }

        public static string String18
        {
            get
            {
                return ResourceManager.GetString("String18", resourceCulture);
            }
        }

        public static string String19
        {
            get
            {
                return ResourceManager.GetString("String19", resourceCulture);
            }
        }

        public static string String2
        {
            get
            {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }

        public static string String20
        {
            get
            {
                return ResourceManager.GetString("String20", resourceCulture);
            }
        }

        public static string String21
        {
            get
            {
                return ResourceManager.GetString("String21", resourceCulture);
            }
        }

        public static string String22
        {
            get
            {
                return ResourceManager.GetString("String22", resourceCulture);
            }
        }

        public static string String23
        {
            get
            {
                return ResourceManager.GetString("String23", resourceCulture);
            }
        }

        public static string String24
        {
            get
            {
                return ResourceManager.GetString("String24", resourceCulture);
            }
        }

        public static string String25
        {
            get
            {
                return ResourceManager.GetString("String25", resourceCulture);
            }
        }

        public static string String26
        {
            get
            {
                return ResourceManager.GetString("String26", resourceCulture);
            }
        }

        public static string String27
        {
            get
            {
                return ResourceManager.GetString("String27", resourceCulture);
            }
        }

        public static string String28
        {
            get
            {
                return ResourceManager.GetString("String28", resourceCulture);
            }
        }

        public static string String29
        {
            get
            {
                return ResourceManager.GetString("String29", resourceCulture);
            }
        }

        public static string String3
        {
            get
            {
                return ResourceManager.GetString("String3", resourceCulture);
            }
        }

        public static string String30
        {
            get
            {
                return ResourceManager.GetString("String30", resourceCulture);
            }
        }

        public static string String31
        {
            get
            {
                return ResourceManager.GetString("String31", resourceCulture);
            }
        }

        public static string String32
        {
            get
            {
                return ResourceManager.GetString("String32", resourceCulture);
            }
        }

        public static string String33
        {
            get
            {
                return ResourceManager.GetString("String33", resourceCulture);
            }
        }

        public static string String34
        {
            get
            {
                return ResourceManager.GetString("String34", resourceCulture);
            }
        }

        public static string String35
        {
            get
            {
                return ResourceManager.GetString("String35", resourceCulture);
            }
        }

        public static string String36
        {
            get
            {
                return ResourceManager.GetString("String36", resourceCulture);
            }
        }

        public static string String37
        {
            get
            {
                return ResourceManager.GetString("String37", resourceCulture);
            }
        }

        public static string String38
        {
            get
            {
                return ResourceManager.GetString("String38", resourceCulture);
            }
        }

        public static string String39
        {
            get
            {
                return ResourceManager.GetString("String39", resourceCulture);
            }
        }

        public static string String4
        {
            get
            {
                return ResourceManager.GetString("String4", resourceCulture);
            }
        }

        public static string String40
        {
            get
            {
                return ResourceManager.GetString("String40", resourceCulture);
            }
        }

        public static string String41
        {
            get
            {
                return ResourceManager.GetString("String41", resourceCulture);
            }
        }

        public static string String42
        {
            get
            {
                return ResourceManager.GetString("String42", resourceCulture);
            }
        }

        public static string String43
        {
            get
            {
                return ResourceManager.GetString("String43", resourceCulture);
            }
        }

        public static string String44
        {
            get
            {
                return ResourceManager.GetString("String44", resourceCulture);
            }
        }

        public static string String45
        {
            get
            {
                return ResourceManager.GetString("String45", resourceCulture);
            }
        }

        public static string String46
        {
            get
            {
                return ResourceManager.GetString("String46", resourceCulture);
            }
        }

        public static string String47
        {
            get
            {
                return ResourceManager.GetString("String47", resourceCulture);
            }
        }

        public static string String48
        {
            get
            {
                return ResourceManager.GetString("String48", resourceCulture);
            }
        }

        public static string String49
        {
            get
            {
                return ResourceManager.GetString("String49", resourceCulture);
            }
        }

        public static string String5
        {
            get
            {
                return ResourceManager.GetString("String5", resourceCulture);
            }
        }

        public static string String50
        {
            get
            {
                return ResourceManager.GetString("String50", resourceCulture);
            }
        }

        public static string String51
        {
            get
            {
                return ResourceManager.GetString("String51", resourceCulture);
            }
        }

        public static string String52
        {
            get
            {
                return ResourceManager.GetString("String52", resourceCulture);
            }
        }

        public static string String53
        {
            get
            {
                return ResourceManager.GetString("String53", resourceCulture);
            }
        }

        public static string String54
        {
            get
            {
                return ResourceManager.GetString("String54", resourceCulture);
            }
        }

        public static string String55
        {
            get
            {
                return ResourceManager.GetString("String55", resourceCulture);
            }
        }

        public static string String56
        {
            get
            {
                return ResourceManager.GetString("String56", resourceCulture);
            }
        }

        public static string String57
        {
            get
            {
                return ResourceManager.GetString("String57", resourceCulture);
            }
        }

        public static string String58
        {
            get
            {
                return ResourceManager.GetString("String58", resourceCulture);
            }
        }

        public static string String59
        {
            get
            {
                return ResourceManager.GetString("String59", resourceCulture);
            }
        }

        public static string String6
        {
            get
            {
                return ResourceManager.GetString("String6", resourceCulture);
            }
        }

        public static string String60
        {
            get
            {
                return ResourceManager.GetString("String60", resourceCulture);
            }
        }

        public static string String61
        {
            get
            {
                return ResourceManager.GetString("String61", resourceCulture);
            }
        }

        public static string String62
        {
            get
            {
                return ResourceManager.GetString("String62", resourceCulture);
            }
        }

        public static string String63
        {
            get
            {
                return ResourceManager.GetString("String63", resourceCulture);
            }
        }

        public static string String64
        {
            get
            {
                return ResourceManager.GetString("String64", resourceCulture);
            }
        }

        public static string String65
        {
            get
            {
                return ResourceManager.GetString("String65", resourceCulture);
            }
        }

        public static string String7
        {
            get
            {
                return ResourceManager.GetString("String7", resourceCulture);
            }
        }

        public static string String8
        {
            get
            {
                return ResourceManager.GetString("String8", resourceCulture);
            }
        }

        public static string String9
        {
            get
            {
                return ResourceManager.GetString("String9", resourceCulture);
            }
        }
    }
}
