/*
 * Checks the display models that the window's controls bind: each test opens the sample queue,
 * takes a feature from its collection, binds a display model to it and subscribes to
 * PropertyChanged to log property names into a shared list. Writes through the model are checked
 * against the feature's stored value, and writes to the feature are checked against what the model
 * shows and raises. Lengths are stored in tenths of a millimetre and shown in millimetres or
 * inches; strings are stored Base64-encoded and shown as plain text.
 */
using System;
using System.Collections.Generic;
using PrinterExtension.Src.UsrCtrl;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The display models that the window's controls bind, over features of the sample queue.
    /// </summary>
    public sealed class DisplayModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh queue and a fresh
        /// log of names.
        /// </summary>
        private readonly SampleQueue queue = new SampleQueue();
        private readonly PrintHelperManager manager;
        private readonly FeatureCollection features;
        private readonly List<string> changed = new List<string>();

        public DisplayModelTests()
        {
            this.manager = this.queue.Open();
            this.features = this.manager.FeatureCollection;
        }

        /// <summary>
        /// xUnit calls this after each test; it releases the queue opened in the constructor.
        /// </summary>
        public void Dispose()
        {
            this.queue.Dispose();
        }

        [Fact]
        public void Display_UnitConvert()
        {
            // Width 90-320 mm in 0.1 mm steps, length 127-1200 mm, as tenths of a millimetre.
            Feature_Numeric width = (Feature_Numeric)this.features["JobCustomPaperWidth"];
            Feature_Numeric length = (Feature_Numeric)this.features["JobCustomPaperLength"];
            Display_UnitConvert display = new Display_UnitConvert();
            display.InitializeSide1(width);
            display.InitializeSide2(length);
            display.PropertyChanged += (sender, e) => this.changed.Add(e.PropertyName);

            // The sample ticket's width is 2100 tenths, shown as 210 mm.
            Assert.Equal(210M, display.Value_Side1_Display);
            Assert.Equal(90M, display.Minimum_Side1_Display);
            Assert.Equal(320M, display.Maximum_Side1_Display);

            // 250.5 mm times 10 gives 2505 tenths, which lies on a 0.1 mm step.
            display.Value_Side1_Display = 250.5M;
            Assert.Equal(2505M, width.Value);
            display.Value_Side2_Display = 300M;
            Assert.Equal(3000M, length.Value);

            display.IsInch = true;
            // 90 mm is 3.543 in, which rounds up to 3.55; 320 mm is 12.598 in, which rounds down
            // to 12.59. This keeps both inch bounds inside the millimetre range.
            Assert.Equal(3.55M, display.Minimum_Side1_Display);
            Assert.Equal(12.59M, display.Maximum_Side1_Display);
            Assert.Equal(0.01M, display.Increment_Side1_Display);
            // 10 in is 254 mm, stored as 2540. 20 in is 508 mm, which is above the 320 mm maximum,
            // so 3200 is stored.
            display.Value_Side1_Display = 10M;
            Assert.Equal(2540M, width.Value);
            display.Value_Side1_Display = 20M;
            Assert.Equal(3200M, width.Value);

            // A write to the feature must reach the model: 200 mm shows as 7.874 in, so 7.87, and
            // as 200 again in millimetres.
            width.Value = 2000M;
            Assert.Contains("Value_Side1_Display", this.changed);
            Assert.Equal(7.87M, display.Value_Side1_Display);
            display.IsInch = false;
            Assert.Equal(200M, display.Value_Side1_Display);
        }

        [Fact]
        public void Display_UnitConvertSingle()
        {
            // 0-30 mm in 1 mm steps, as tenths of a millimetre.
            Feature_Numeric margin = (Feature_Numeric)this.features["JobCenterMarginWidth"];
            Display_UnitConvertSingle display = new Display_UnitConvertSingle();
            display.Initialize(margin);
            display.PropertyChanged += (sender, e) => this.changed.Add(e.PropertyName);

            Assert.Equal(0M, display.Minimum_Display);
            Assert.Equal(30M, display.Maximum_Display);

            // In 1 mm steps, 12.4 mm is stored as 12 mm, that is 120 tenths.
            display.Value_Display = 12.4M;
            Assert.Equal(120M, margin.Value);

            display.IsInch = true;
            // 30 mm is 1.18 in, which rounds down to 1.1 on the 0.1 in increment.
            Assert.Equal(1.1M, display.Maximum_Display);
            Assert.Equal(0.1M, display.Increment_Display);
            // 0.5 in is 12.7 mm, so 127 tenths are stored while Value_MM shows 13. 5 in is 127 mm,
            // above the maximum, so 300 is stored.
            display.Value_Display = 0.5M;
            Assert.Equal(127M, margin.Value);
            Assert.Equal(13M, display.Value_MM);
            display.Value_Display = 5M;
            Assert.Equal(300M, margin.Value);

            margin.Value = 250M;
            Assert.Contains("Value_Display", this.changed);
            display.IsInch = false;
            Assert.Equal(25M, display.Value_Display);
        }

        [Fact]
        public void FeatureTextBoxDisplay()
        {
            // The sample ticket holds "guest"; the capabilities allow 64 characters.
            Feature_String owner = (Feature_String)this.features["JobJobOwnerName_User"];
            FeatureTextBoxDisplay display = new FeatureTextBoxDisplay();
            display.InitializeTextBox(owner);
            display.PropertyChanged += (sender, e) => this.changed.Add(e.PropertyName);

            Assert.Equal("guest", display.StringValue);

            display.StringValue = "Alice";
            // The model shows plain text but writes the Base64 form into the feature.
            Assert.Equal(Utilities.Base64Code("Alice"), owner.StringValue);

            // Cutting is on by default: over-long text is cut to RangeMax and saved.
            string fits = new string('x', owner.RangeMax);
            display.StringValue = fits + "y";
            Assert.Equal(fits, display.StringValue);
            Assert.Equal(Utilities.Base64Code(fits), owner.StringValue);

            // With cutting off, over-long text is shown but the setting keeps the last fit.
            display.ToCutExtraChars = false;
            display.StringValue = fits + "z";
            Assert.Equal(fits + "z", display.StringValue);
            Assert.Equal(Utilities.Base64Code(fits), owner.StringValue);

            this.changed.Clear();
            // A write to the feature must raise StringValue and show the decoded text.
            owner.StringValue = Utilities.Base64Code("Bob");
            Assert.Equal("Bob", display.StringValue);
            Assert.Contains("StringValue", this.changed);
        }

        [Fact]
        public void FeaturePasswordDisplay()
        {
            // The ticket holds the passcode encrypted; the window decrypts it before the controls
            // bind it. The passcode needs at least 4 characters.
            Feature_String passcode = (Feature_String)this.features["JobSecurePrintPasscode"];
            // Both values come from the per-devmode property bag and are used only to decrypt the
            // stored passcode.
            string key = this.manager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseKey");
            string iv = this.manager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_BaseIV");
            // The passcode is stored back as Base64 plaintext without raising an event, so the
            // model starts from the decrypted value.
            passcode.SetStringValueWithoutEvent(Utilities.Base64Code(UtilitiesHelper.DecryptAES(passcode.StringValue, key, iv)));
            FeaturePasswordDisplay display = new FeaturePasswordDisplay();
            display.InitializePassword(passcode);
            display.PropertyChanged += (sender, e) => this.changed.Add(e.PropertyName);

            Assert.Equal("1234", display.Value_Precision);

            // Two characters is under the four-character minimum, so the value is saved but the
            // feature reports invalid and the model shows an error message.
            display.Value_Precision = "12";
            Assert.Equal(Utilities.Base64Code("12"), passcode.StringValue);
            Assert.False(passcode.IsValid());
            Assert.NotNull(display.ErrorMsg_Display);

            display.Value_Precision = "1234";
            Assert.True(passcode.IsValid());
            Assert.Null(display.ErrorMsg_Display);

            this.changed.Clear();
            passcode.StringValue = Utilities.Base64Code("9999");
            Assert.Equal("9999", display.Value_Precision);
            Assert.Contains("Value_Precision", this.changed);
        }
    }
}
