/*
 * Tests of the rule objects the window attaches to features at open. Constructing one changes
 * feature values or bounds, or hooks into later changes. xUnit makes a new instance for each test,
 * so the constructor opens a fresh queue copy and Dispose deletes it. Some rules read or write the
 * driver event's user and driver property bags through PropBagHelper. NPDLFormInfo and
 * BitmapWatermark raise static events for file access; the tests attach handlers to them and
 * remove them in finally blocks, because static handlers would otherwise stay attached for later
 * tests.
 */
using System;
using System.IO;
using Microsoft.Samples.Printing.PrinterExtension.Properties;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The rules that the window attaches to the features at open.
    /// </summary>
    public sealed class FeatureRuleTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary copy of the queue.
        /// </summary>
        private readonly SampleQueue queue = new SampleQueue();
        private readonly PrintHelperManager manager;
        private readonly FeatureCollection features;

        public FeatureRuleTests()
        {
            // Opening sets the process-wide queue variables and builds the features, so every test
            // starts from the sample ticket.
            this.manager = this.queue.Open();
            this.features = this.manager.FeatureCollection;
        }

        public void Dispose()
        {
            this.queue.Dispose();
        }

        /// <summary>
        /// Feature string values are stored as Base64, so expected values are encoded the same way.
        /// </summary>
        private static string Text(string text)
        {
            return Utilities.Base64Code(text);
        }

        private Feature_String Str(string key)
        {
            return (Feature_String)this.features[key];
        }

        private void Select(string key, string optionName)
        {
            Feature_PickOne feature = (Feature_PickOne)this.features[key];
            // List.Find returns null when no option has that name, so a misspelt name would assign
            // null as the selection.
            feature.SelectedOption = feature.Options.Find(o => o.OptionName == optionName);
        }

        [Fact]
        public void SwitchingOffEmptiesTheDependentTexts()
        {
            // The objects are constructed only for what they do to the features; the references
            // are not kept.
            new AnnotationInfo(this.features);
            new FeatureSeparator(this.features);
            new SecurePrint(this.features, this.manager.PropBagHelper);
            string[] texts = { "JobAnnotationHeader", "JobAnnotationFooter", "JobSeparatorString", "JobSecurePrintUserID", "JobSecurePrintPasscode" };
            foreach (string key in texts)
            {
                // Text is set before the switches, so the first check shows that turning the
                // switches On keeps the text and the second shows that Off empties it.
                this.Str(key).StringValue = Text("1");
            }

            this.Select("JobAnnotation", "On");
            this.Select("JobSeparatorSheet", "On");
            this.Select("JobSecurePrint", "On");
            // All five keys still hold the encoded "1" after the three switches are turned On.
            Assert.All(texts, key => Assert.Equal(Text("1"), this.Str(key).StringValue));

            this.Select("JobAnnotation", "Off");
            this.Select("JobSeparatorSheet", "Off");
            this.Select("JobSecurePrint", "Off");
            // After Off, every dependent text is the empty string.
            Assert.All(texts, key => Assert.Equal(string.Empty, this.Str(key).StringValue));
        }

        [Fact]
        public void BoundsComeFromTheDriverBag()
        {
            // These constructors narrow the bounds using the driver property bag. Without them the
            // width stays at 900–3200 from the capabilities (first collection test); with them it
            // becomes 1000–3000.
            new ZoomInfo(this.features, this.manager.PropBagHelper);
            new DivideCustomSheets(this.features, this.manager.PropBagHelper);

            Feature_Numeric zoom = (Feature_Numeric)this.features["JobZoomRatio"];
            Feature_Numeric width = (Feature_Numeric)this.features["JobCustomPaperWidth"];
            Feature_Numeric length = (Feature_Numeric)this.features["JobCustomPaperLength"];
            // The zoom ratio goes from the 25–400 that the validity tests accept to 50–200.
            Assert.Equal(new decimal[] { 50, 200 }, new[] { zoom.MinValue, zoom.MaxValue });
            Assert.Equal(new decimal[] { 1000, 3000 }, new[] { width.MinValue, width.MaxValue });
            Assert.Equal(new decimal[] { 1480, 4320 }, new[] { length.MinValue, length.MaxValue });
        }

        [Fact]
        public void FormFileIsCheckedThroughTheStaticEvents()
        {
            // Test forms: width and length (ushort each), then the paper-compatible byte.
            string notForm = Path.Combine(this.queue.Folder, "empty.frm");
            string otherPaper = Path.Combine(this.queue.Folder, "other.frm");
            string good = Path.Combine(this.queue.Folder, "good.frm");
            File.WriteAllBytes(notForm, new byte[] { 0, 0, 0x20, 0, 1 });
            File.WriteAllBytes(otherPaper, new byte[] { 0x10, 0, 0x20, 0, 0 });
            File.WriteAllBytes(good, new byte[] { 0x10, 0, 0x20, 0, 1 });

            // The form-info handler stores the fifth byte of each file, and the paper handler
            // returns the last stored value. The three files are therefore told apart only if
            // GetFormInfo is raised before GetPaperCompatible for the same path.
            byte compatible = 0;
            // The file-exists answer comes straight from the file system, so the path that was
            // never written fails this check first.
            EventHandler<CheckIsFileExistEventArgs> exists = (sender, e) => e.IsFileExist = File.Exists(e.FilePath);
            EventHandler<GetFormInfoEventArgs> formInfo = (sender, e) =>
            {
                byte[] bytes = File.ReadAllBytes(e.Path);
                compatible = bytes[4];
                // The struct is read from the start of the file's bytes.
                e.FormInfo = Utilities.ByteToStructure<FormInfo>(bytes);
            };
            EventHandler<GetPaperCompatibleEventArgs> paper = (sender, e) => e.PaperCompatible = compatible;
            // These are static events, so the handlers affect every NPDLFormInfo until they are
            // removed in the finally block.
            NPDLFormInfo.ApplyCheckIsFileExist += exists;
            NPDLFormInfo.ApplyGetFormInfo += formInfo;
            NPDLFormInfo.ApplyGetPaperCompatible += paper;
            try
            {
                new NPDLFormInfo(this.features);
                Feature_NPDLFormInfo form = (Feature_NPDLFormInfo)this.features["JobNPDLFormFile"];

                // The errors appear in the order of the checks: a file that does not exist, then
                // not a form, then incompatible paper.
                form.StringValue = Path.Combine(this.queue.Folder, "missing.frm");
                Assert.Equal(Resources.IDS_ERROR_FILENOTFOUND, form.ErrorMsg);
                form.StringValue = notForm;
                Assert.Equal(Resources.IDS_ERROR_NOTFORM, form.ErrorMsg);
                form.StringValue = otherPaper;
                Assert.Equal(Resources.IDS_ERROR_PAPERINCOMPATIBLE, form.ErrorMsg);
                // An empty path clears the error instead of failing the exists check.
                form.StringValue = string.Empty;
                Assert.Null(form.ErrorMsg);
                form.StringValue = good;
                Assert.True(form.IsValid());
                // FormInfo is kept from the file that was accepted.
                Assert.Equal(0x20, form.FormInfo.FormLength);
            }
            finally
            {
                NPDLFormInfo.ApplyCheckIsFileExist -= exists;
                NPDLFormInfo.ApplyGetFormInfo -= formInfo;
                NPDLFormInfo.ApplyGetPaperCompatible -= paper;
            }
        }

        [Fact]
        public void BitmapPathNeedsTheEventsConfirmationAndDefaultDropsTheBytes()
        {
            string bitmapPath = Path.Combine(this.queue.Folder, "logo.bmp");
            // Only the file's existence matters here, because the handler checks nothing but
            // File.Exists.
            File.WriteAllBytes(bitmapPath, new byte[] { 0x42, 0x4D });
            EventHandler<CheckIsFileExistEventArgs> exists = (sender, e) => e.IsFileExist = File.Exists(e.FilePath);
            BitmapWatermark.CheckIsFileExist += exists;
            try
            {
                BitmapWatermark bitmapWatermark = new BitmapWatermark(this.features, this.manager.PropBagHelper);
                Feature_FilePath file = (Feature_FilePath)this.features["JobBitmapWatermarkFile"];

                // The suffix names a file that was never written, so the exists handler reports
                // false.
                file.StringValue = bitmapPath + ".missing";
                Assert.Equal(Resources.IDS_ERROR_FILENOTFOUND, file.ErrorMsg);
                file.StringValue = bitmapPath;
                Assert.Null(file.ErrorMsg);

                // After the temporary data is set to null and the bag is saved, the user bag holds
                // an empty byte array under "BitmapWatermark".
                bitmapWatermark.SetTemporaryToNull();
                bitmapWatermark.SaveUserPropertybag();
                Assert.Empty(this.queue.DriverEvent.UserProperties.GetBytes("BitmapWatermark"));
            }
            finally
            {
                BitmapWatermark.CheckIsFileExist -= exists;
            }
        }

        [Fact]
        public void TextWatermarkLoadsItsFileAndFallsBackToTheDefaultFile()
        {
            string path = Path.Combine(this.queue.Folder, "watermark.txt");
            File.WriteAllText(path, "Secret");
            // The user bag points at a file that exists, and the constructor loads its text into
            // the feature as Base64.
            this.queue.DriverEvent.UserProperties.SetString("TextWatermarkFile", path);
            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // XDG_DATA_HOME is process-wide, so it is pointed into the temporary folder and
            // restored in finally. The default file is then written under the deleted copy, not
            // the real data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(this.queue.Folder, "data"));
            try
            {
                TextWatermark textWatermark = new TextWatermark(this.features, this.manager.PropBagHelper);
                Assert.Equal(Text("Secret"), this.Str("JobTextWatermarkText").StringValue);

                // Saving after the temporary data is cleared writes the current text to
                // data/PrinterExtension/TextWatermark.txt and stores that path in the user bag.
                textWatermark.SetTemporaryToNull();
                textWatermark.SaveUserPropertybag();
                string defaultPath = Path.Combine(this.queue.Folder, "data", "PrinterExtension", "TextWatermark.txt");
                Assert.Equal(defaultPath, this.queue.DriverEvent.UserProperties.GetString("TextWatermarkFile"));
                Assert.Equal("Secret", File.ReadAllText(defaultPath));

                // With empty text, saving stores an empty path instead of writing a file.
                this.Str("JobTextWatermarkText").StringValue = string.Empty;
                textWatermark.SaveUserPropertybag();
                Assert.Equal(string.Empty, this.queue.DriverEvent.UserProperties.GetString("TextWatermarkFile"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            }
        }

        [Fact]
        public void AnnotationFontIsTakenFromTheUserBagOnlyWhenSet()
        {
            // An empty value in the bag counts as unset, so the font keeps the value it had
            // before, Arial.
            this.queue.DriverEvent.UserProperties.SetString("AnnotationFont", string.Empty);
            new AnnotationSpecifyFont(this.features, this.manager.PropBagHelper);
            Assert.Equal("Arial", this.Str("JobAnnotationFont").StringValue);

            // A non-empty bag value replaces it for a newly constructed rule.
            this.queue.DriverEvent.UserProperties.SetString("AnnotationFont", "Verdana");
            new AnnotationSpecifyFont(this.features, this.manager.PropBagHelper);
            Assert.Equal("Verdana", this.Str("JobAnnotationFont").StringValue);
        }

        /// <summary>
        /// Rows: outside an application the admin owner name is copied from its login name
        /// ("root"); from an application it stays empty. The user name follows in both rows.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void OwnerNameFollowsTheLoginNameWhileLoginNameIsChosen(bool isAppFrom, bool adminFollows)
        {
            this.Str("JobJobOwnerName_LoginName_User").StringValue = Text("alice");
            this.Str("JobJobOwnerName_LoginName_Admin").StringValue = Text("root");

            new JobOwnerNamePassword(this.features, this.manager.PropBagHelper, true, isAppFrom);
            Assert.Equal(Text("alice"), this.Str("JobJobOwnerName_User").StringValue);
            Assert.Equal(adminFollows ? Text("root") : string.Empty, this.Str("JobJobOwnerName_Admin").StringValue);

            // While the login name is selected, each change to the user login name is copied into
            // the owner name.
            this.Str("JobJobOwnerName_LoginName_User").StringValue = Text("bob");
            Assert.Equal(Text("bob"), this.Str("JobJobOwnerName_User").StringValue);

            // The specify feature holds a plain option name, not Base64. EnterName stops the
            // copying, so "carol" is not taken.
            this.Str("JobSpecifyJobOwnerName_User").StringValue = "EnterName";
            this.Str("JobJobOwnerName_LoginName_User").StringValue = Text("carol");
            Assert.Equal(Text("bob"), this.Str("JobJobOwnerName_User").StringValue);

            // Switching back to LoginName copies the current login name at once.
            this.Str("JobSpecifyJobOwnerName_User").StringValue = "LoginName";
            Assert.Equal(Text("carol"), this.Str("JobJobOwnerName_User").StringValue);
        }

        [Fact]
        public void EmptyUserBillingTakesTheAdministratorValue()
        {
            // The user billing ID is left empty, but the user password is set.
            this.Str("JobBillingID_Admin").StringValue = Text("A-1");
            this.Str("JobBillingIDPassword_Admin").StringValue = Text("admin-pw");
            this.Str("JobBillingIDPassword_User").StringValue = Text("user-pw");

            // The empty user ID is filled from the administrator's ID, while the user's own
            // password is kept.
            new BillingIDPassword(this.features, this.manager.PropBagHelper);

            Assert.Equal(Text("A-1"), this.Str("JobBillingID_User").StringValue);
            Assert.Equal(Text("user-pw"), this.Str("JobBillingIDPassword_User").StringValue);
        }

        [Fact]
        public void HeaderAndFooterAreLimitedAndTheHeaderOfALocalQueueGetsTheUser()
        {
            // With the sample driver bag, the limit is set and both texts get a RangeMax of 32.
            new AnnotationHeaderFooter(this.features, this.manager.PropBagHelper, false, false, "alice");
            // headfootlimit_set is static, so it reflects the last construction, not one instance.
            Assert.True(AnnotationHeaderFooter.headfootlimit_set);
            Assert.Equal(32, this.Str("JobAnnotationHeader").RangeMax);
            Assert.Equal(32, this.Str("JobAnnotationFooter").RangeMax);
            Assert.Equal(string.Empty, this.Str("JobAnnotationHeader").StringValue);

            // A maximum length of "0" in the driver bag leaves the limit unset. This construction
            // also passes true as the fourth argument, and under that call the header gets the
            // given user name.
            this.queue.DriverEvent.DriverProperties.SetString("VP_HEADFOOT_MaxLength", "0");
            new AnnotationHeaderFooter(this.features, this.manager.PropBagHelper, false, true, "alice");
            Assert.False(AnnotationHeaderFooter.headfootlimit_set);
            Assert.Equal(Text("alice"), this.Str("JobAnnotationHeader").StringValue);
        }

        [Fact]
        public void NprintPrintsInMonochrome()
        {
            // Constructing Nprint alone switches the color mode from the ticket's Color to
            // Monochrome.
            new Nprint(this.features);

            Assert.Equal("Monochrome", ((Feature_PickOne)this.features["JobColorMode"]).SelectedOption.OptionName);
        }
    }
}
