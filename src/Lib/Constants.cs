namespace PrinterExtension.Lib
{
    using Microsoft.Samples.Printing.PrinterExtension.Properties;

    /// <summary>
    /// Texts of the window's buttons, read from the resources.
    /// </summary>
    public static class Constants
    {
        #region Button Texts

        /// <summary>
        /// Text of the OK button.
        /// </summary>
        public static string Ok
        {
            get { return Resources.IDS_OK; }
        }

        /// <summary>
        /// Text of the Cancel button.
        /// </summary>
        public static string Cancel
        {
            get { return Resources.IDS_CANCEL; }
        }

        /// <summary>
        /// Text of the Default button.
        /// </summary>
        public static string Default
        {
            get { return Resources.IDS_DEFAULT; }
        }

        /// <summary>
        /// Text of the Help button.
        /// </summary>
        public static string Help
        {
            get { return Resources.IDS_HELP; }
        }

        #endregion
    }

    /// <summary>
    /// Status codes passed to the request when the preferences are cancelled.
    /// </summary>
    public enum CancelReason : uint
    {
        /// <summary>
        /// HRESULT_FROM_WIN32(ERROR_CANCELLED): the user closed the preferences without saving.
        /// </summary>
        CancelledDuringPreferencesUI = 0x800704C7,
    }
}
