/*
 * Checks how the queue and user property bags load features from the printer's property bags and
 * write them back, using a SampleQueue that each test opens to get its PrintHelperManager.
 * Settings flow from FeatureCollection string values through QueuePropertyBag, UserPropertyBag and
 * the watermark and annotation classes into bag entries. Queue writes go through a helper built on
 * enumerated context 0, whose queue bag accepts writes. The driver event's own queue bag refuses
 * them, which exercises the fallback of a settings string passed to SaveSettingsToQueueProperty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The queue and user property bags and the saves of the OK button, in the window's order.
    /// </summary>
    public sealed class SettingsBagTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own SampleQueue, which
        /// Dispose releases afterwards.
        /// </summary>
        private readonly SampleQueue queue = new SampleQueue();

        public void Dispose()
        {
            this.queue.Dispose();
        }

        private static string Text(string text)
        {
            // Text settings are compared in Base64 form, so expected values go through the same
            // Utilities.Base64Code that the bags use; for example, the owner name boss is both set
            // and asserted only in its encoded form.
            return Utilities.Base64Code(text);
        }

        /// <summary>
        /// Only string features are set this way; the cast throws for any other feature type.
        /// </summary>
        private static void Set(FeatureCollection features, string key, string value)
        {
            ((Feature_String)features[key]).StringValue = value;
        }

        private static string Get(FeatureCollection features, string key)
        {
            return ((Feature_String)features[key]).StringValue;
        }

        /// <summary>
        /// The queue bag of an enumerated context, which accepts writes as in the elevated run.
        /// </summary>
        private IPrinterPropertyBag ElevatedQueueBag()
        {
            // Reads the queue bag of Contexts[0] afresh on each call, so the asserts see what a
            // save wrote through the elevated helper.
            return this.queue.Contexts[0].Queue.GetProperties();
        }

        /// <summary>
        /// A driver event over the enumerated context, whose queue bag accepts writes, as for an
        /// administrator whose process runs elevated.
        /// </summary>
        private PrinterExtensionEventArgs ElevatedDriverEvent()
        {
            // Passes Contexts[0], so a PropertyBagHelper built over this event writes to the same
            // queue bag that ElevatedQueueBag reads.
            return new PrinterExtensionEventArgs(PrinterExtensionReason.PrintPreferences, string.Empty, true, IntPtr.Zero, this.queue.Contexts[0], null);
        }

        [Fact]
        public void OkSavesTheQueueBagDirectlyWhenItAcceptsThenTheUserSettings()
        {
            // The manager's own helper wraps the driver event and serves the user-side settings;
            // only the queue bag gets the elevated helper.
            PrintHelperManager manager = this.queue.Open();
            FeatureCollection features = manager.FeatureCollection;
            PropertyBagHelper bags = manager.PropBagHelper;
            PropertyBagHelper elevatedBags = new PropertyBagHelper(this.ElevatedDriverEvent());
            string watermarkPath = Path.Combine(this.queue.Folder, "watermark.txt");
            string bitmapPath = Path.Combine(this.queue.Folder, "logo.bmp");
            File.WriteAllBytes(bitmapPath, new byte[] { 0x42, 0x4D, 1, 2 });
            // The text watermark path is seeded in the user bag so that the save writes the
            // watermark text into that file, as the asserts check.
            this.queue.DriverEvent.UserProperties.SetString("TextWatermarkFile", watermarkPath);

            // BitmapWatermark asks through a static event whether its file exists; this handler
            // answers with File.Exists, and the finally block removes it so no other test sees it.
            EventHandler<CheckIsFileExistEventArgs> exists = (sender, e) => e.IsFileExist = File.Exists(e.FilePath);
            BitmapWatermark.CheckIsFileExist += exists;
            try
            {
                QueuePropertyBag queueBag = new QueuePropertyBag(features, elevatedBags, true);
                UserPropertyBag userBag = new UserPropertyBag(features, bags);
                TextWatermark textWatermark = new TextWatermark(features, bags);
                BitmapWatermark bitmapWatermark = new BitmapWatermark(features, bags);
                AnnotationSpecifyFont annotationFont = new AnnotationSpecifyFont(features, bags);

                // Feature keys carry a Job prefix and, for the bag settings, an _Admin or _User
                // suffix; the bag names drop these, so JobJobOwnerName_Admin lands under
                // JobOwnerName in the queue bag and JobBillingID_User under BillingID in the user
                // bag.
                Set(features, "JobJobOwnerName_Admin", Text("boss"));
                Set(features, "JobBillingID_User", Text("B-7"));
                Set(features, "JobTextWatermarkText", Text("Draft"));
                Set(features, "JobTextWatermarkFont", "Verdana");
                Set(features, "JobBitmapWatermarkFile", bitmapPath);
                Set(features, "JobAnnotationFont", "Courier New");

                // True means the queue bag took the writes directly, so no settings string is
                // needed; the user-side saves then follow.
                Assert.True(queueBag.SaveFeatureValueToQueueProperty());
                userBag.SaveFeatureValueToUserProperty();
                textWatermark.SaveUserPropertybag();
                bitmapWatermark.SaveUserPropertybag();
                annotationFont.SaveAnnotationFontValueToPropertybag();
            }
            finally
            {
                BitmapWatermark.CheckIsFileExist -= exists;
            }

            Assert.Equal(Text("boss"), this.ElevatedQueueBag().GetString("JobOwnerName"));
            IPrinterPropertyBag userProperties = this.queue.DriverEvent.UserProperties;
            Assert.Equal(Text("B-7"), userProperties.GetString("BillingID"));
            Assert.Equal(watermarkPath, userProperties.GetString("TextWatermarkFile"));
            // The watermark text goes into the file named by TextWatermarkFile, not into the bag,
            // while the bitmap is stored as the file's raw bytes.
            Assert.Equal("Draft", File.ReadAllText(watermarkPath));
            Assert.Equal("Verdana", userProperties.GetString("TextWatermarkFont"));
            Assert.Equal(File.ReadAllBytes(bitmapPath), userProperties.GetBytes("BitmapWatermark"));
            Assert.Equal("Courier New", userProperties.GetString("AnnotationFont"));
        }

        [Fact]
        public void RefusedQueueSaveGivesTheSettingsThatTheElevatedRunWrites()
        {
            PrintHelperManager manager = this.queue.Open();
            FeatureCollection features = manager.FeatureCollection;
            // Built on the manager's helper, whose queue bag refuses writes, with the third
            // argument true, as for an administrator.
            QueuePropertyBag queueBag = new QueuePropertyBag(features, manager.PropBagHelper, true);
            Set(features, "JobJobOwnerName_Admin", Text("boss"));
            // The password value is passed through as given, without Base64 encoding, and comes
            // back verbatim in the settings string.
            Set(features, "JobBillingIDPassword_Admin", "k9/x+Q==");

            Assert.False(queueBag.SaveFeatureValueToQueueProperty());
            // ONLY_CHANGED lists just the two features set above, each as a space-led name=value
            // pair under its bag name, so the billing ID, left unchanged, is absent from both the
            // string and the error message.
            string arguments = queueBag.MakeModifiedSettingsString(QueuePropertyBag.MakeStringMode.ONLY_CHANGED);
            Assert.Equal(" JobOwnerName=" + Text("boss") + " BillingIDPassword=k9/x+Q==", arguments);
            string message = queueBag.MakeErrorMessage();
            Assert.Contains("Owner name (administrator)", message);
            Assert.Contains("Billing ID password (administrator)", message);
            Assert.DoesNotContain("Billing ID (administrator)", message);

            // Base64 values contain no spaces, so splitting on spaces yields the pairs intact;
            // Unknown=1 checks that a name outside the known settings is skipped.
            List<string> settings = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            settings.Add("Unknown=1");
            // The refusing bag of the driver event gives false; the accepting bag gives true and
            // receives only the known pairs.
            Assert.False(QueuePropertyBag.SaveSettingsToQueueProperty(this.queue.DriverEvent.Queue.GetProperties(), settings));
            Assert.True(QueuePropertyBag.SaveSettingsToQueueProperty(this.ElevatedQueueBag(), settings));

            Assert.Equal("k9/x+Q==", this.ElevatedQueueBag().GetString("BillingIDPassword"));
            Assert.Throws<KeyNotFoundException>(() => this.ElevatedQueueBag().GetString("Unknown"));
            // After the elevated write the bag matches the features, so no setting counts as
            // changed and the string is empty.
            Assert.Equal(string.Empty, queueBag.MakeModifiedSettingsString(QueuePropertyBag.MakeStringMode.ONLY_CHANGED));
        }

        [Fact]
        public void BagsLoadTheirSettingsAndANonAdministratorWritesNoQueueSetting()
        {
            PrintHelperManager manager = this.queue.Open();
            FeatureCollection features = manager.FeatureCollection;
            // Seeds both bags before the bag objects are built, since their constructors load the
            // features from them.
            IPrinterPropertyBag queueProperties = this.ElevatedQueueBag();
            queueProperties.SetString("JobOwnerName", Text("boss"));
            queueProperties.SetString("JobOwnerNamePassword", "k9/x+Q==");
            queueProperties.SetString("SpecifyJobOwnerName", "EnterName");
            this.queue.DriverEvent.UserProperties.SetString("BillingID", Text("U-1"));
            this.queue.DriverEvent.UserProperties.SetString("JobOwnerName", Text("other"));

            QueuePropertyBag queueBag = new QueuePropertyBag(features, manager.PropBagHelper, false);
            // Built only for its constructor, which loads the user settings into the features.
            new UserPropertyBag(features, manager.PropBagHelper);

            Assert.Equal(Text("boss"), Get(features, "JobJobOwnerName_Admin"));
            Assert.Equal("EnterName", Get(features, "JobSpecifyJobOwnerName_Admin"));
            // The stored password is not loaded into its feature, which stays empty.
            Assert.Equal(string.Empty, Get(features, "JobJobOwnerNamePassword_Admin"));
            Assert.Equal(Text("U-1"), Get(features, "JobBillingID_User"));
            // The user owner name reads as guest, not the other value stored in the user bag.
            Assert.Equal(Text("guest"), Get(features, "JobJobOwnerName_User"));

            // The password differs from the bag, yet a non-administrator writes nothing, so the
            // refusing queue bag of the driver event raises no error.
            Assert.True(queueBag.SaveFeatureValueToQueueProperty());
        }
    }
}
