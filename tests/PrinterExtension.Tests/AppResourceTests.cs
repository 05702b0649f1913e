using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The resources of src/App.xaml against what the list and the window's XAML and code read.
    /// The test project copies the src files into src/ of its output.
    /// </summary>
    public sealed class AppResourceTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static string Src
        {
            get { return Path.Combine(AppContext.BaseDirectory, "src"); }
        }

        [Fact]
        public void EveryTemplateAndResourceKeyIsInAppXaml()
        {
            HashSet<string> keys = new HashSet<string>(
                XDocument.Load(Path.Combine(Src, "App.xaml")).Descendants()
                    .Select(element => (string)element.Attribute(Xaml + "Key"))
                    .Where(key => key != null));

            List<string> wanted = new List<string>();

            // Every template name of the sample queue's list, administrator rows included.
            using (SampleQueue queue = new SampleQueue())
            {
                PrintHelperManager manager = queue.Open();
                new AccountingUIDisplay(manager.FeatureCollection, manager.PropBagHelper, true, false);
                wanted.AddRange(new ListViewElementManager(manager).ListViewElementList.Select(element => element.TemplateName));
            }
            Assert.Contains("FormTemplate", wanted);

            // StaticResource keys of the XAML, Application.Current.Resources keys of the code.
            foreach (string file in Directory.GetFiles(Src, "*.xaml", SearchOption.AllDirectories))
            {
                wanted.AddRange(Regex.Matches(File.ReadAllText(file), @"\{StaticResource\s+([^\s}]+)\s*\}").Select(m => m.Groups[1].Value));
            }
            foreach (string file in Directory.GetFiles(Src, "*.cs", SearchOption.AllDirectories))
            {
                wanted.AddRange(Regex.Matches(File.ReadAllText(file), @"Application\.Current\.Resources\[""([^""]+)""\]").Select(m => m.Groups[1].Value));
            }
            Assert.Contains("PasswordBoxBorderBaseStyle", wanted);
            Assert.Contains("PanelTemplateSelector", wanted);

            Assert.Equal(new string[0], wanted.Distinct().Where(key => !keys.Contains(key)).ToArray());
        }
    }
}
