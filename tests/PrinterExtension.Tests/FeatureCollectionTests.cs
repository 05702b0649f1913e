/*
 * Tests of the feature collection that SampleQueue.Open builds from the copied queue's
 * PrintCapabilities.xml and PrintTicket.xml. Each test makes its own SampleQueue, and some edit
 * those files in queue.Folder before Open because Open is where they are read. The tests then
 * fetch features by key, change them, and check either the feature objects or the ticket XML that
 * TicketXml reads back from the driver event. The cases cover the typed feature kinds, writing
 * values into the ticket, adding a parameter the ticket lacks, ResolveConstForPropertyOpen, and
 * the flags of UpdateToDefault.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The feature collection over the sample queue: built from capabilities and ticket, written
    /// back into the ticket, constrained options and defaults.
    /// </summary>
    public class FeatureCollectionTests
    {
        [Fact]
        public void CollectionHoldsEachFeatureKindWithTheTicketValues()
        {
            // Disposing the queue clears the three PRINTER_EXTENSION_* environment variables and
            // deletes the temporary copy, so no test sees another test's files.
            using (SampleQueue queue = new SampleQueue())
            {
                FeatureCollection features = queue.Open().FeatureCollection;

                // The cast must match the concrete kind the collection created for this key. A
                // different kind throws InvalidCastException and fails the test.
                Feature_PickOne colorMode = (Feature_PickOne)features["JobColorMode"];
                // The option order is asserted here: Color first, Monochrome second. The later
                // tests depend on this when they pick Options[1] to mean Monochrome.
                Assert.Equal(new[] { "Color", "Monochrome" }, colorMode.Options.Select(o => o.OptionName));
                Assert.Equal("Color", colorMode.SelectedOption.OptionName);
                Assert.Equal("Color Mode", colorMode.DisplayName);

                Feature_Numeric width = (Feature_Numeric)features["JobCustomPaperWidth"];
                // Current value, minimum, maximum and step are compared in one array, so a test
                // failure shows all four at once.
                Assert.Equal(new decimal[] { 2100, 900, 3200, 1 }, new[] { width.Value, width.MinValue, width.MaxValue, width.Multiple });

                Feature_String owner = (Feature_String)features["JobJobOwnerName_User"];
                // String features hold Base64 text, so the owner name is decoded before it is
                // compared.
                Assert.Equal("guest", Utilities.Base64Decode(owner.StringValue));
                Assert.Equal(64, owner.RangeMax);

                Assert.IsType<Feature_FilePath>(features["JobBitmapWatermarkFile"]);
                Assert.IsType<Feature_NPDLFormInfo>(features["JobNPDLFormFile"]);
                Assert.IsType<Feature_SeparatorString>(features["JobSeparatorString"]);
                // For a key the collection does not hold, the indexer returns null instead of
                // throwing.
                Assert.Null(features["JobObsoleteSetting"]);
            }
        }

        [Fact]
        public void ChangedValuesAreWrittenIntoTheTicket()
        {
            using (SampleQueue queue = new SampleQueue())
            {
                FeatureCollection features = queue.Open().FeatureCollection;
                Feature_PickOne colorMode = (Feature_PickOne)features["JobColorMode"];

                // Options[1] is Monochrome, as the first test shows.
                colorMode.SelectedOption = colorMode.Options[1];
                ((Feature_String)features["JobRetrieveDocName"]).SetStringValueWithoutEvent("UmVwb3J0");
                ((Feature_Numeric)features["JobZoomRatio"]).Value = 150;

                // No save call comes between the assignments and this read. The asserts therefore
                // show that each change has already reached the driver event's ticket.
                string xml = queue.TicketXml();
                // Option names in the ticket carry the ns0000 prefix, while OptionName on the
                // feature has no prefix.
                Assert.Contains("<psf:Option name=\"ns0000:Monochrome\" />", xml);
                // \s* allows line breaks or indentation between the parameter's opening tag and
                // its Value element. The string is checked as stored, still in Base64.
                Assert.Matches("JobRetrieveDocName\">\\s*<psf:Value xsi:type=\"xsd:string\">UmVwb3J0<", xml);
                // The zoom ratio is written as xsd:integer, not as a decimal, even though
                // Feature_Numeric.Value is a decimal.
                Assert.Matches("JobZoomRatio\">\\s*<psf:Value xsi:type=\"xsd:integer\">150<", xml);
            }
        }

        [Fact]
        public void ParameterMissingFromTheTicketIsAdded()
        {
            using (SampleQueue queue = new SampleQueue())
            {
                string ticket = Path.Combine(queue.Folder, "PrintTicket.xml");
                // Every line that mentions the parameter is removed before Open, so the collection
                // is built from a ticket without it. Assigning through the normal setter must then
                // create the parameter, as checked on the assert line below.
                File.WriteAllText(ticket, string.Join("\n", File.ReadAllLines(ticket).Where(l => !l.Contains("JobSecurePrintUserID"))));
                FeatureCollection features = queue.Open().FeatureCollection;

                ((Feature_String)features["JobSecurePrintUserID"]).StringValue = "dQBzAGUAcgA=";

                Assert.Matches("JobSecurePrintUserID\">\\s*<psf:Value xsi:type=\"xsd:string\">dQBzAGUAcgA=<", queue.TicketXml());
            }
        }

        [Theory]
        [InlineData("GraphicsDrawLine")]
        [InlineData("GraphicsCAD")]
        public void ResolveConstMovesOffConstrainedAndListedOptions(string option)
        {
            using (SampleQueue queue = new SampleQueue())
            {
                string ticket = Path.Combine(queue.Folder, "PrintTicket.xml");
                // The ticket's GraphicsStandard selection is swapped for the option under test.
                // The feature therefore opens on an option that ResolveConstForPropertyOpen has to
                // move away from.
                File.WriteAllText(ticket, File.ReadAllText(ticket).Replace("ns0000:GraphicsStandard", "ns0000:" + option));
                FeatureCollection features = queue.Open().FeatureCollection;
                Feature_PickOne graphicType = (Feature_PickOne)features["PageGraphicType"];
                // This confirms that the edited ticket was read, so the later change really comes
                // from the resolve call.
                Assert.Equal(option, graphicType.SelectedOption.OptionName);

                // The resolve step updates both the selected option and the ticket, as the two
                // asserts below check.
                features.ResolveConstForPropertyOpen();

                Assert.Equal("GraphicsStandard", graphicType.SelectedOption.OptionName);
                Assert.Contains("ns0000:GraphicsStandard", queue.TicketXml());
            }
        }

        /// <summary>
        /// Trace of the rows: an administrator outside an application resets the admin owner name.
        /// An administrator inside an application keeps it, and so does a non-administrator.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void UpdateToDefaultResetsAdminFeaturesOnlyForAdministratorsOutsideApplications(bool isAdministrators, bool isApp, bool adminReset)
        {
            using (SampleQueue queue = new SampleQueue())
            {
                PrintHelperManager manager = queue.Open();
                FeatureCollection features = manager.FeatureCollection;
                // All three owner names get the same Base64 text, so each assert can tell a reset
                // value ("") apart from a kept one.
                string typed = Utilities.Base64Code("typed");
                foreach (string key in new[] { "JobJobOwnerName_User", "JobJobOwnerName_Admin", "JobJobOwnerName_LoginName_User" })
                {
                    ((Feature_String)features[key]).StringValue = typed;
                }
                ((Feature_PickOne)features["JobColorMode"]).SelectedOption = ((Feature_PickOne)features["JobColorMode"]).Options[1];
                ((Feature_Numeric)features["JobZoomRatio"]).Value = 150;

                // The third argument is false, which leaves the header and footer cut out of this
                // test.
                features.UpdateToDefault(manager, isApp, false, isAdministrators);

                // The user owner name is cleared in every row of the theory.
                Assert.Equal("", ((Feature_String)features["JobJobOwnerName_User"]).StringValue);
                Assert.Equal(adminReset ? "" : typed, ((Feature_String)features["JobJobOwnerName_Admin"]).StringValue);
                // The login-name owner value survives the reset in every row.
                Assert.Equal(typed, ((Feature_String)features["JobJobOwnerName_LoginName_User"]).StringValue);
                // The pick-one and numeric changes go back to Color and 100 whatever the flags
                // are.
                Assert.Equal("Color", ((Feature_PickOne)features["JobColorMode"]).SelectedOption.OptionName);
                Assert.Equal(100, ((Feature_Numeric)features["JobZoomRatio"]).Value);
            }
        }

        [Fact]
        public void UpdateToDefaultCutsHeaderAndFooterDefaultsWhenTheLimitIsSet()
        {
            using (SampleQueue queue = new SampleQueue())
            {
                string capabilities = Path.Combine(queue.Folder, "PrintCapabilities.xml");
                XDocument document = XDocument.Load(capabilities);
                // The header's DefaultValue in the capabilities is set to a Base64 text longer
                // than the limit set below. This has to happen before Open, which reads the file.
                document.Descendants().Single(e => (string)e.Attribute("name") == "ns0000:JobAnnotationHeader")
                    .Elements().Single(e => (string)e.Attribute("name") == "psf:DefaultValue").Elements().Single().Value = Utilities.Base64Code("Department");
                document.Save(capabilities);
                PrintHelperManager manager = queue.Open();
                Feature_String header = (Feature_String)manager.FeatureCollection["JobAnnotationHeader"];
                // The limit of 4 only takes effect when UpdateToDefault is called with its third
                // argument true.
                header.SetRangeMax(4);

                manager.FeatureCollection.UpdateToDefault(manager, false, false, false);
                // With the third argument false, the full ten-character default is restored.
                Assert.Equal("Department", Utilities.Base64Decode(header.StringValue));

                manager.FeatureCollection.UpdateToDefault(manager, false, true, false);
                // With the third argument true, the default is cut to RangeMax: "Department"
                // limited to 4 becomes "Depa".
                Assert.Equal("Depa", Utilities.Base64Decode(header.StringValue));
            }
        }
    }
}
