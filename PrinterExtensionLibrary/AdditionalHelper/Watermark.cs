using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using Microsoft.Samples.Printing.PrinterExtension.Properties;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// The watermark text is kept in a text file whose path is the user bag's TextWatermarkFile;
    /// its font is the user bag's TextWatermarkFont.
    /// </summary>
    public class TextWatermark
    {
        #region Fields
        private readonly Feature_String watermarkText;
        private readonly Feature_String watermarkFont;
        private readonly PropertyBagHelper propertyBagHelper;

        /// <summary>
        /// Path of the text file; null or "" when there is none.
        /// </summary>
        private string temporaryFilePath;
        #endregion

        #region Constructor
        /// <summary>
        /// Takes the path from the user bag; when that file exists, its text goes into
        /// JobTextWatermarkText.
        /// </summary>
        public TextWatermark(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            this.watermarkText = featureCollection["JobTextWatermarkText"] as Feature_String;
            this.watermarkFont = featureCollection["JobTextWatermarkFont"] as Feature_String;
            this.propertyBagHelper = propertyBagHelper;
            this.temporaryFilePath = this.propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, "TextWatermarkFile");

            if (this.watermarkText != null && !string.IsNullOrEmpty(this.temporaryFilePath) && File.Exists(this.temporaryFilePath))
            {
                this.watermarkText.SetStringValue(Utilities.Base64Code(File.ReadAllText(this.temporaryFilePath)));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Writes the decoded text (UTF-16) to the file of the path, or to
        /// &lt;LocalApplicationData&gt;\PrinterExtension\TextWatermark.txt when there is no path, and
        /// stores that path in the user bag; an empty text writes no file and stores "". Then
        /// stores the font.
        /// </summary>
        public void SaveUserPropertybag()
        {
            if (this.watermarkText != null)
            {
                string text = Utilities.Base64Decode(this.watermarkText.StringValue);
                string path = string.Empty;

                if (text.Length > 0)
                {
                    path = string.IsNullOrEmpty(this.temporaryFilePath)
                        ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PrinterExtension", "TextWatermark.txt")
                        : this.temporaryFilePath;

                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, text, Encoding.Unicode);
                }

                this.propertyBagHelper.SetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, "TextWatermarkFile", path);
            }

            if (this.watermarkFont != null)
            {
                this.propertyBagHelper.SetString(PropertyBagHelper.PROPERTYBAGTYPE.USER, "TextWatermarkFont", this.watermarkFont.StringValue);
            }
        }

        /// <summary>
        /// Forgets the path, so the next save writes to the default file.
        /// </summary>
        public void SetTemporaryToNull()
        {
            this.temporaryFilePath = null;
        }
        #endregion
    }

    /// <summary>
    /// The bitmap of JobBitmapWatermarkFile is kept as bytes in the user bag's BitmapWatermark.
    /// </summary>
    public class BitmapWatermark
    {
        /// <summary>
        /// Asks whether the chosen file exists. Unanswered, the file counts as missing.
        /// </summary>
        public static event EventHandler<CheckIsFileExistEventArgs> CheckIsFileExist;

        #region Fields
        private readonly Feature_FilePath bitmapFile;
        private readonly PropertyBagHelper propertyBagHelper;

        /// <summary>
        /// Bytes of the bitmap to save; null when there is none.
        /// </summary>
        private byte[] temporaryBytes;
        #endregion

        #region Constructor
        /// <summary>
        /// Starts from the bytes the user bag holds, so a bitmap saved before is kept while the
        /// path is not changed, and checks every new path of JobBitmapWatermarkFile.
        /// </summary>
        public BitmapWatermark(FeatureCollection featureCollection, PropertyBagHelper propertyBagHelper)
        {
            this.bitmapFile = featureCollection["JobBitmapWatermarkFile"] as Feature_FilePath;
            this.propertyBagHelper = propertyBagHelper;

            if (this.bitmapFile != null)
            {
                this.temporaryBytes = this.propertyBagHelper.GetBytes(PropertyBagHelper.PROPERTYBAGTYPE.USER, "BitmapWatermark");
                this.bitmapFile.PropertyChanged += this.BitmapFile_PropertyChanged;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// An empty path drops the bytes. Otherwise the event is asked: an existing file's bytes are
        /// taken and ErrorMsg is cleared; a missing file sets ErrorMsg and keeps the bytes.
        /// </summary>
        private void BitmapFile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "StringValue")
            {
                return;
            }

            string path = this.bitmapFile.StringValue;
            if (string.IsNullOrEmpty(path))
            {
                this.temporaryBytes = null;
                this.bitmapFile.ErrorMsg = null;
                return;
            }

            CheckIsFileExistEventArgs args = new CheckIsFileExistEventArgs() { FilePath = path };
            EventHandler<CheckIsFileExistEventArgs> checkIsFileExist = CheckIsFileExist;
            if (checkIsFileExist != null)
            {
                checkIsFileExist(this, args);
            }

            if (args.IsFileExist)
            {
                this.temporaryBytes = File.ReadAllBytes(path);
                this.bitmapFile.ErrorMsg = null;
            }
            else
            {
                this.bitmapFile.ErrorMsg = Resources.IDS_ERROR_FILENOTFOUND;
            }
        }

        /// <summary>
        /// Writes the bytes into the user bag's BitmapWatermark; no bytes when there are none.
        /// </summary>
        public void SaveUserPropertybag()
        {
            if (this.bitmapFile != null)
            {
                this.propertyBagHelper.SetBytes(PropertyBagHelper.PROPERTYBAGTYPE.USER, "BitmapWatermark", this.temporaryBytes ?? new byte[0]);
            }
        }

        /// <summary>
        /// Drops the bytes, so the next save stores none.
        /// </summary>
        public void SetTemporaryToNull()
        {
            this.temporaryBytes = null;
        }
        #endregion
    }
}
