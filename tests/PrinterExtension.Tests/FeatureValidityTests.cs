/*
 * Checks of IsValid on string, separator-string and numeric features. Each row opens a fresh
 * queue, sets the constraints and value, then asserts the validity result. Where ErrorMsg is
 * checked, it is null exactly when IsValid is true.
 */
using PrinterExtensionLibrary.AdditionalHelper;
using Xunit;

namespace PrinterExtension.Tests
{
    /// <summary>
    /// The checks of the string, separator and numeric features that OK relies on.
    /// </summary>
    public class FeatureValidityTests
    {
        /// <summary>
        /// Every row uses a length range of 2 to 5. Trace: "a" is too short at 1, and "abcdef" is
        /// too long at 6. "ééé" is three characters, yet it is rejected when unitType or setType is
        /// 1. rangeType 1 accepts only digits, so "12a" fails. rangeType 2 accepts "aB1" but
        /// rejects the hyphen in "a-1".
        /// </summary>
        [Theory]
        [InlineData("abc", 0, 0, 0, true)]
        [InlineData("a", 0, 0, 0, false)]
        [InlineData("abcdef", 0, 0, 0, false)]
        [InlineData("\u00e9\u00e9\u00e9", 1, 0, 0, false)]
        [InlineData("\u00e9\u00e9\u00e9", 0, 1, 0, false)]
        [InlineData("12a", 0, 0, 1, false)]
        [InlineData("123", 0, 0, 1, true)]
        [InlineData("a-1", 0, 0, 2, false)]
        [InlineData("aB1", 0, 0, 2, true)]
        public void StringIsValidChecksLengthBytesCharacterSetAndRange(string text, int unitType, int setType, int rangeType, bool valid)
        {
            using (SampleQueue queue = new SampleQueue())
            {
                Feature_String feature = (Feature_String)queue.Open().FeatureCollection["JobSecurePrintUserID"];
                feature.SetRangeMin(2);
                feature.SetRangeMax(5);
                feature.UnitType = unitType;
                feature.SetType = setType;
                feature.RangeType = rangeType;
                // The value is Base64-encoded because IsValid works on the stored form.
                feature.StringValue = Utilities.Base64Code(text);

                Assert.Equal(valid, feature.IsValid());
                Assert.Equal(valid, feature.ErrorMsg == null);
            }
        }

        /// <summary>
        /// Empty is accepted. A list of pages and ranges passes, while an empty item ("1,,3") or an
        /// open range ("5-") is rejected.
        /// </summary>
        [Theory]
        [InlineData("", true)]
        [InlineData("1,3,5-7", true)]
        [InlineData("1,,3", false)]
        [InlineData("5-", false)]
        public void SeparatorStringIsValidForEmptyOrAPageList(string pages, bool valid)
        {
            using (SampleQueue queue = new SampleQueue())
            {
                Feature_SeparatorString feature = (Feature_SeparatorString)queue.Open().FeatureCollection["JobSeparatorString"];
                feature.StringValue = pages;

                Assert.Equal(valid, feature.IsValid());
            }
        }

        /// <summary>
        /// Without ZoomInfo the zoom bounds are 25–400, and both ends are inclusive.
        /// </summary>
        [Theory]
        [InlineData(25, true)]
        [InlineData(400, true)]
        [InlineData(24, false)]
        [InlineData(401, false)]
        public void NumericIsValidWithinItsBounds(int value, bool valid)
        {
            using (SampleQueue queue = new SampleQueue())
            {
                Feature_Numeric feature = (Feature_Numeric)queue.Open().FeatureCollection["JobZoomRatio"];
                feature.Value = value;

                Assert.Equal(valid, feature.IsValid());
                Assert.Equal(valid, feature.ErrorMsg == null);
            }
        }
    }
}
