using EirLibrary.Tools;
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;

namespace Eir.Tools
{
    /// <summary>
    /// Path and color of icon saved as a svg in resource.
    /// </summary>
    public class SvgPath
    {
        /// <summary>Svg path</summary>
        public string Path { get; set; }
        /// <summary>Svg color</summary>
        public string Color { get; set; }

        /// <summary>Default color #000000</summary>
        public static string DefaultColor = "#000000";
        /// <summary>Return an empty path</summary>
        public static SvgPath EmptyPath = new SvgPath()
        {
            Path = "",
            Color = DefaultColor
        };
    }

    /// <summary>
    /// This class comes from stackoverflow : https://stackoverflow.com/questions/137551/handling-svg-icons-on-a-wpf-project
    /// It find the path of an icon in an svg saved in resources and the color.
    /// </summary>
    public class SvgPathFinder
    {
        /// <summary>
        /// Takes the d attribute of the first path element under the root.
        /// </summary>
        private const string XPathRequest = "/svg:svg//svg:path[1]/@d";
        private const string XPathColorRequest = "/svg:svg/svg:style[1]";
        /// <summary>
        /// Shared static manager, set again on each call, so calls must not run concurrently.
        /// </summary>
        private static XmlNamespaceManager nsmgr;
        private const string NamespaceName = "svg";
        private const string NamespaceValue = "http://www.w3.org/2000/svg";
        
        /// <summary>Find the first icon in an svg</summary>
        /// <param name="resourceName">Filename as saved in the assembly manifest</param>
        public static SvgPath FindInResources(string resourceName)
        {
            try
            {
                // GetManifestResourceStream returns null for an unknown name; Load then throws and
                // EmptyPath is returned.
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(stream);

                    nsmgr = new XmlNamespaceManager(doc.NameTable);
                    nsmgr.AddNamespace(NamespaceName, NamespaceValue);

                    return new SvgPath()
                    {
                        Path = FindPath(doc),
                        Color = FindColor(doc)
                    };
                }
            }
            catch (Exception e)
            {
                Log.Instance.Add($"Can't retrieve the icon in {resourceName}", e);
                return SvgPath.EmptyPath;
            }
        }

        private static string FindPath(XmlDocument doc)
        {
            var node = doc.SelectSingleNode(XPathRequest, nsmgr);
            // Null when the svg has no path.
            return node?.InnerText;
        }
        private static string FindColor(XmlDocument doc)
        {
            var node = doc.SelectSingleNode(XPathColorRequest, nsmgr);

            // Default
            if (String.IsNullOrEmpty(node?.InnerText))
            {
                return SvgPath.DefaultColor;
            }

            // Matches a fill of 1 to 6 hex digits followed by ";", e.g. "fill:#1a1a1a;" gives
            // "#1a1a1a"; with no match the default color is used.
            Regex rgx = new Regex(@"\bfill\s*:\s*(#[a-zA-F0-9]{1,6})\s*;"); // fill : #1a1a1a;
            var m = rgx.Match(node.InnerText);
            if (m.Success)
            {
                return m.Groups[1].Value;
            }
            else
            {
                return SvgPath.DefaultColor;
            }
        }
    }
}
