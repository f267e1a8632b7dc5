using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ConfigUpdaters.Tests
{
    /// <summary>What the two config updaters' tests share.</summary>
    static class Updater
    {
        // Runs the updater's own Main, as its program starts it, on an exe beside its .config.
        public static int Run(string updater, params string[] args) =>
            (int)System.Reflection.Assembly.Load(updater).EntryPoint.Invoke(null, new object[] { args });

        public static string NewExe(string name, string config)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, name);
            File.WriteAllText(exe, "");
            if (config != null) File.WriteAllText(exe + ".config", config);
            return exe;
        }

        public static string Attr(XDocument doc, string element, string name, string attribute) =>
            doc.Descendants(element).Single(e => (string)e.Attribute("name") == name).Attribute(attribute)?.Value;

        public static string Setting(XDocument doc, string key) =>
            doc.Descendants("add").Single(e => (string)e.Attribute("key") == key).Attribute("value").Value;
    }
}
