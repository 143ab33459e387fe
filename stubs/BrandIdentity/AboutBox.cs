// Stand-in for the brand UI library's about box models, which are not part of this source.
using System.Windows.Media;

namespace JaldeMex.BrandIdentity.AboutBox
{
    public class CopyrightInfo
    {
        public CopyrightInfo(string company, string year)
        {
            Company = company;
            Year = year;
        }

        public string Company { get; }

        public string Year { get; }

        public override string ToString() => string.IsNullOrEmpty(Year) ? $"© {Company}" : $"© {Year} {Company}";
    }

    public class SoftwareInfo
    {
        public SoftwareInfo(string name, string version, ImageSource image, CopyrightInfo copyright)
        {
            Name = name;
            Version = version;
            Image = image;
            Copyright = copyright;
        }

        public string Name { get; }

        public string Version { get; }

        public ImageSource Image { get; }

        public CopyrightInfo Copyright { get; }
    }

    public class AboutViewModel
    {
        public AboutViewModel(SoftwareInfo info)
        {
            Info = info;
        }

        public SoftwareInfo Info { get; }

        public string Copyright => Info.Copyright?.ToString();

        public string SiteUrl { get; set; }
    }
}
