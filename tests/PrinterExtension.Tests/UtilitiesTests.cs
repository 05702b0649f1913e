/*
 * Tests the static helpers: millimetre and inch conversion with rounding and clamping, Base64
 * encoding and decoding of text, AES encryption and decryption of passwords, and the check of
 * whether a print came from an application rather than the shell.
 */
using System;
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// Unit conversion, Base64 text, AES passwords and the source-application check.
    /// </summary>
    public class UtilitiesTests
    {
        /// <summary>
        /// A 32-byte key and a 16-byte IV, Base64 encoded, as EncryptAES and DecryptAES take them.
        /// </summary>
        private static readonly string Key = Convert.ToBase64String(new byte[32]);
        private static readonly string IV = Convert.ToBase64String(new byte[16]);

        [Fact]
        public void MillimetresToInchesRoundHalfAwayFromZeroAndClampInward()
        {
            UnitsConvert convert = new UnitsConvert();
            convert.SetDecimalInfo(0.1M);

            // Bounds are in millimetres: 10 mm is 0.3937 in, giving 0.39, and 0.127 mm is exactly
            // 0.005 in, which rounds up to 0.01.
            Assert.Equal(0.39M, convert.MMToInchWithFormat(10, 0, 100));
            Assert.Equal(0.01M, convert.MMToInchWithFormat(0.127M, 0, 100));
            // 200 mm exceeds the 100 mm maximum, whose 3.937 in is cut to 3.93 rather than rounded
            // to 3.94, which would pass the bound; likewise the 1 mm minimum of 0.03937 in goes up
            // to 0.04.
            Assert.Equal(3.93M, convert.MMToInchWithFormat(200, 0, 100));
            Assert.Equal(0.04M, convert.MMToInchWithFormat(0, 1, 100));
        }

        [Fact]
        public void InchesToMillimetresRoundHalfAwayFromZeroAndClamp()
        {
            UnitsConvert convert = new UnitsConvert();
            convert.SetDecimalInfo(1);

            // 1 in is 25.4 mm, giving 25, and 7.5 in is 190.5 mm, whose half rounds away from zero
            // to 191; 10 in is 254 mm, clamped to the 100 maximum, and 0.1 in is 2.54 mm, raised
            // to the 20 minimum.
            Assert.Equal(25, convert.InchToMMWithFormat(1, 0, 100));
            Assert.Equal(191, convert.InchToMMWithFormat(7.5M, 0, 1000));
            Assert.Equal(100, convert.InchToMMWithFormat(10, 0, 100));
            Assert.Equal(20, convert.InchToMMWithFormat(0.1M, 20, 100));
        }

        [Fact]
        public void Base64RoundTripsTextAndLeavesOtherValuesUnchanged()
        {
            Assert.Equal("ZwB1AGUAcwB0AA==", Utilities.Base64Code("guest"));
            Assert.Equal("guest", Utilities.Base64Decode(Utilities.Base64Code("guest")));
            // Null encodes and decodes to empty; text that isn't Base64 comes back unchanged, and
            // so does 1234, though its characters and length form valid Base64.
            Assert.Equal("", Utilities.Base64Code(null));
            Assert.Equal("", Utilities.Base64Decode(null));
            Assert.Equal("LoginName", Utilities.Base64Decode("LoginName"));
            Assert.Equal("1234", Utilities.Base64Decode("1234"));
        }

        [Fact]
        public void AesRoundTripsAndGivesEmptyOnFailure()
        {
            // A non-ASCII character checks that the text encoding round-trips.
            string cipher = UtilitiesHelper.EncryptAES("pass\u00e9", Key, IV);

            Assert.NotEqual("pass\u00e9", cipher);
            Assert.Equal("pass\u00e9", UtilitiesHelper.DecryptAES(cipher, Key, IV));
            // Empty input, a key that isn't Base64 and cipher text that doesn't decrypt all give
            // empty strings instead of exceptions.
            Assert.Equal("", UtilitiesHelper.EncryptAES("", Key, IV));
            Assert.Equal("", UtilitiesHelper.EncryptAES("pass", "not a key", IV));
            Assert.Equal("", UtilitiesHelper.DecryptAES("", Key, IV));
            Assert.Equal("", UtilitiesHelper.DecryptAES("bm90IGEgY2lwaGVy", Key, IV));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData(@"C:\Windows\explorer.exe", false)]
        [InlineData("rundll32", false)]
        [InlineData(@"C:\Program Files\Office\WINWORD.EXE", true)]
        public void IsAppOpenIsFalseForTheShell(string source, bool isApp)
        {
            // An empty source, the shell executable and rundll32 all count as not an application;
            // a program's executable path does.
            Assert.Equal(isApp, Utilities.IsAppOpen(source));
        }
    }
}
