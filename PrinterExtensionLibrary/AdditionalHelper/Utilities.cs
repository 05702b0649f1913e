using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Conversions shared by the features, the rules and the window.
    /// </summary>
    public static class Utilities
    {
        #region Base64
        /// <summary>
        /// Codes UTF-16LE text as Base64, the form the ticket keeps typed text in. Null gives "".
        /// </summary>
        public static string Base64Code(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Decodes Base64 of UTF-16LE text. Null or empty gives ""; a value that is not such Base64
        /// (a font name, an option name, a path) is returned unchanged.
        /// </summary>
        public static string Base64Decode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            try
            {
                byte[] bytes = Convert.FromBase64String(value);
                if (bytes.Length % 2 != 0)
                {
                    return value;
                }

                string text = new UnicodeEncoding(false, false, true).GetString(bytes);
                foreach (char c in text)
                {
                    if (char.IsControl(c))
                    {
                        return value;
                    }
                }

                return text;
            }
            catch (Exception)
            {
                return value;
            }
        }
        #endregion

        /// <summary>
        /// Keeps the first max characters of the value.
        /// </summary>
        public static string CutExtraChars(string value, int max)
        {
            if (value == null || value.Length <= max)
            {
                return value;
            }

            return value.Substring(0, Math.Max(max, 0));
        }

        /// <summary>
        /// Maps the leading bytes onto a sequential structure; missing bytes read as zero.
        /// </summary>
        public static T ByteToStructure<T>(byte[] bytes) where T : struct
        {
            byte[] buffer = new byte[Math.Max(Marshal.SizeOf(typeof(T)), bytes.Length)];
            Array.Copy(bytes, buffer, bytes.Length);

            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// True when an application opened the preferences; false when empty or when the source
        /// is the shell (explorer, printui, rundll32 or control).
        /// </summary>
        public static bool IsAppOpen(string sourceApplication)
        {
            if (string.IsNullOrEmpty(sourceApplication))
            {
                return false;
            }

            string fileName = sourceApplication.Substring(sourceApplication.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            switch (Path.GetFileNameWithoutExtension(fileName).ToLowerInvariant())
            {
                case "explorer":
                case "printui":
                case "rundll32":
                case "control":
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// True when the driver's feature set (PERDEVMODE VP_FeatureSet) is NPRINT.
        /// </summary>
        public static bool isNPrint(PropertyBagHelper propertyBagHelper)
        {
            return propertyBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_FeatureSet") == "NPRINT";
        }
    }
}
