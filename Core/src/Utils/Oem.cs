using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Reflection;

using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Core.Utils
{
    /// <summary>
    /// Static holder for rebranding settings, read once from the embedded "OEMXML" resource by the
    /// static constructor; each value falls back to a built-in default when its element is absent.
    /// </summary>
    public class Oem
    {
        /// <summary>
        /// Indicates if this is an OEM version (repackaged for a company/partner)
        /// </summary>
        static public bool IsOemVersion { get; private set; }

        /// <summary>
        /// "MELMETIX" or OEM name
        /// </summary>
        static public string CompanyName { get; private set; }

        /// <summary>
        /// "MELMETIX" or OEM name
        /// </summary>
        static public string ProductName { get; private set; }

        /// <summary>
        /// Directory name for executable/main folder (ProgramFiles\$Product)
        /// </summary>
        static public string Directory { get; private set; }

        /// <summary>
        /// Full product name suitable for welcome display strings
        /// </summary>
        static public string LongProductName { get; private set; }

        /// <summary>
        /// "MELMETIX Management Studio" or OEM name
        /// </summary>
        static public string ManagementStudioName { get; private set; }

        /// <summary>
        /// "MELMETIX NET" or OEM name
        /// </summary>
        static public string WebClientName { get; private set; }


        /// <summary>
        /// "TARGITNET" or OEM directory
        /// </summary>
        static public string WebClientDefaultDirectory { get; private set; }

        /// <summary>
        /// "MELMETIX Desktop" or OEM name
        /// </summary>
        static public string DesktopName { get; private set; }

        /// <summary>
        /// Online documentation link or something else
        /// </summary>
        static public string HelpContentsUrl { get; private set; }

        /// <summary>
        /// Might not be displayed
        /// </summary>
        static public string HelpContactUsUrl { get; private set; }

        /// <summary>
        /// Don't show MELMETIX logo?
        /// </summary>
        static public bool RemoveCompanyLogo { get; private set; }

        /// <summary>
        /// Don't show the EULA page
        /// </summary>
        static public bool RemoveEula { get; private set; }

        /// <summary>
        /// Melmetix version information
        /// </summary>
        static public MelmetixVersionInformation VersionInformation { get; private set; }

        /// <summary>
        /// background color for windows login
        /// </summary>
        static public Color LoginNormalBackgroundColor { get; private set; }

        /// <summary>
        /// font color for windows login
        /// </summary>
        static public Color LoginNormalFontColor { get; private set; }

        /// <summary>
        /// background hover color for windows login
        /// </summary>
        static public Color LoginHoverBackgroundColor { get; private set; }

        /// <summary>
        /// font hover color for windows login
        /// </summary>
        static public Color LoginHoverFontColor { get; private set; }


        #region DeserializedDataFunctions

        /// <summary>
        /// Walks a slash-separated path of child element names; returns null as soon as any step is
        /// missing, so callers only need one null check.
        /// </summary>
        private static XElement GetElement(XElement node, string nodePath)
        {
            if (node == null) return null;

            foreach (var elementStr in nodePath.Split('/'))
            {
                node = node.Element(elementStr);
                if (node == null)
                {
                    return null;
                }
            }

            return node;
        }

        /// <summary>
        /// Reads the color attribute of windowsclient/logindialog/style[name=style]/element,
        /// returning Default when any step along that path is missing.
        /// </summary>
        private static Color GetColor(XElement root, string style, string element, Color Default)
        {
            XElement node = GetElement(root, "windowsclient/logindialog");
            if (node == null)
            {
                return Default;
            }
            node = node.Elements("style").FirstOrDefault(n => String.Equals((string)n.Attribute("name"), style));
            if (node == null)
            {
                return Default;
            }
            node = node.Element(element);
            if (node == null)
            {
                return Default;
            }
            // A missing color attribute gives a null string here; a text that is not a valid color
            // makes ConvertFromString throw rather than return null.
            var gradColor = ColorConverter.ConvertFromString((string)node.Attribute("color"));
            if (gradColor == null)
            {
                return Default;
            }
            return (Color)gradColor;
        }

        private static string GetStr(XElement node, string nodePath, string Default)
        {
            node = GetElement(node, nodePath);
            if (node != null) return node.Value;
            else return Default;
        }

        /// <summary>
        /// Reads the optional "visible" attribute; Default is used when the element or the
        /// attribute is missing.
        /// </summary>
        private static bool GetVisible(XElement node, string nodePath, bool Default)
        {
            node = GetElement(node, nodePath);
            if (node != null)
            {
                var visible = (bool?)node.Attribute("visible");
                if (!visible.HasValue) return Default;
                else return visible.Value;
            }
            else return Default;
        }

        #endregion

        #region Resources

        /// <summary>
        /// nice product logo
        /// </summary>
        public static ImageSource ProductLogo { get { return ProductLogoLazy.Value; } }
        /// <summary>
        /// The variant depends on the hover background color, so it is resolved lazily, after the
        /// static constructor has set that color.
        /// </summary>
        private static readonly Lazy<ImageSource> ProductLogoLazy = new Lazy<ImageSource>(() => UseDarkIcons(LoginHoverBackgroundColor) ? GetBitmap("ProductLogo_Dark") : GetBitmap("ProductLogo"));

        /// <summary>
        /// nice skyline product logo
        /// </summary>
        public static ImageSource SkylineLogo { get { return SkylineLogoLazy.Value; } }
        private static readonly Lazy<ImageSource> SkylineLogoLazy = new Lazy<ImageSource>(() => UseDarkIcons(LoginHoverBackgroundColor) ? GetBitmap("Skyline_Dark") : GetBitmap("Skyline"));

        /// <summary>
        /// product logo + LOGIN
        /// </summary>
        public static ImageSource LoginHeader { get { return LoginHeaderLazy.Value; } }
        private static readonly Lazy<ImageSource> LoginHeaderLazy = new Lazy<ImageSource>(() => GetBitmap("LoginHeader"));

        /// <summary>
        /// Loads fully with OnLoad and freezes the image, so the stream is not needed afterwards
        /// and the image can be shared across threads. Null when the resource stream is missing.
        /// </summary>
        private static ImageSource GetBitmap(string resourceName)
        {
            var stream = OcxResources.GetAnalysisStream(resourceName);
            if (stream == null) return null;
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }
        #endregion

        /// <summary>
        /// Only call once (by MELMETIX C# executable startup)
        /// </summary>
        static Oem()
        {
            
            XDocument doc;
            // A null root is allowed below: every lookup then returns its default and IsOemVersion
            // is false. A missing resource stream gives such an empty document.
            using (var stream = OcxResources.GetAnalysisStream("OEMXML")) doc = stream != null ? XDocument.Load(stream) : new XDocument();

            XElement documentRoot = doc.Root;
            // Any id other than "0", including a missing id attribute, marks an OEM build.
            IsOemVersion = documentRoot != null && (string)documentRoot.Attribute("id") != "0";
            CompanyName = GetStr(documentRoot, "company/name", "MELMETIX");
            ProductName = GetStr(documentRoot, "product/name", "MELMETIX");
            Directory = GetStr(documentRoot, "product/directory", "MELMETIX");
            LongProductName = GetStr(documentRoot, "product/longname", "");
            ManagementStudioName = GetStr(documentRoot, "managementstudio/name", "MELMETIX Management Studio");
            WebClientName = GetStr(documentRoot, "webclient/name", "MELMETIX NET");
            WebClientDefaultDirectory = GetStr(documentRoot, "webclient/directory", "TARGITNET");
            DesktopName = GetStr(documentRoot, "desktop/name", "MELMETIX Desktop");
            HelpContentsUrl = GetStr(documentRoot, "windowsclient/helpcontents", "");
            HelpContactUsUrl = GetStr(documentRoot, "windowsclient/helpcontactus", "");

            LoginNormalBackgroundColor = GetColor(documentRoot, "normal", "background", Color.FromRgb(54, 54, 54));
            LoginNormalFontColor = GetColor(documentRoot, "normal", "font", Color.FromRgb(255, 255, 255));
            LoginHoverBackgroundColor = GetColor(documentRoot, "hover", "background", Color.FromRgb(59, 57, 59));
            LoginHoverFontColor = GetColor(documentRoot, "hover", "font", Color.FromRgb(255, 255, 255));

            // Remove... is the inverse of the element's "visible" attribute; a missing element or
            // attribute counts as visible, so nothing is removed.
            RemoveCompanyLogo = !GetVisible(documentRoot, "company/logo", true);
            RemoveEula = !GetVisible(documentRoot, "product/eula", true);

            int major = 0, minor = 0, build = 0, referenceBuild = 0;

            // OEM builds take their version from the XML; all others use the file version of this
            // assembly.
            if (IsOemVersion)
            {
                var versionStr = GetStr(documentRoot, "product/version", "0.0.0.0");
                var versionStrArray = versionStr.Split('.');
                if (versionStrArray.Length != 4)
                {
                    major = minor = build = referenceBuild = 0;
                }
                else
                {
                    int.TryParse(versionStrArray[0], out major);
                    int.TryParse(versionStrArray[1], out minor);
                    int.TryParse(versionStrArray[2], out build);
                    int.TryParse(versionStrArray[3], out referenceBuild);
                }
            }
            else
            {
                var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                major = versionInfo.FileMajorPart;
                minor = versionInfo.FileMinorPart;
                build = versionInfo.FileBuildPart;
                referenceBuild = versionInfo.FilePrivatePart;
            }

            VersionInformation = new MelmetixVersionInformation(major, minor, build, referenceBuild, false);
        }

        #region Image rendering dark vs light icons

        /// <summary>
        /// Calculate contrast for a component filled with color c, place a font on top
        /// </summary>
        /// <param name="c">Color to calculate</param>
        /// <returns>True if color is considered light, and inverted (dark) icons should be used</returns>
        private static Boolean UseDarkIcons(Color c)
        {
          // see: http://www.w3.org/TR/AERT#color-contrast
          // sqrt formula truncated by using value that was not quite black
          var b = (c.R * 54 + c.G * 182 + c.B * 18) / 256;
          // Integer approximation of perceived brightness, R*0.21 + G*0.71 + B*0.07. The default
          // hover color (59,57,59) gives 52, so light icons are used.
          return b > 153;
        }

        #endregion
    }
}
