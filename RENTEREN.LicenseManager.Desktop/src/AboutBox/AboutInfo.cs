using System;
using JaldeMex.BrandIdentity.AboutBox;

namespace AboutBox
{
    /// <summary>
    /// All values are read once in the constructor and never change afterwards.
    /// </summary>
    sealed class AboutInfo
    {
        readonly string companyName;
        readonly CopyrightInfo copyright;
        readonly Uri homePage;
        readonly Uri supportPage;
        readonly string productName;
        readonly string versionText;
        public AboutInfo()
        {
            // Version fields come from the executing assembly's file version resource, so
            // CompanyName and ProductName can be null if that resource omits them.
            var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            companyName = fileVersion.CompanyName;
            homePage = new Uri("https://www.se.com");
            versionText = string.Format("Version {0}.{1}", fileVersion.ProductMajorPart, fileVersion.ProductMinorPart);
            supportPage = new Uri("https://www.se.com");
            productName = fileVersion.ProductName;
            // Uses the companyName field set above, so this line must stay after that assignment.
            copyright = new CopyrightInfo(this.CompanyName(), "");
        }
        public string CompanyName() => companyName;
        public CopyrightInfo Copyright() => copyright;
        public Uri HomePage() => homePage;
        public Uri SupportPage() => supportPage;
        public string ProductName() => productName;
        public string VersionText() => versionText;
    }
}
