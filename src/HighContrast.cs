namespace PrinterExtension
{
    /// <summary>
    /// HighContrast is used to detect high contrast mode.
    /// </summary>
    public static class HighContrast
    {
        /// <summary>
        /// Used to store value "IsHighContrast".
        /// </summary>
        private static bool isHighContrast;

        /// <summary>
        /// Gets or sets whether high contrast is turned on.
        /// </summary>
        public static bool IsHighContrast
        {
            // The value is only read when a converter runs, so existing bindings do not refresh
            // when it changes.
            get
            {
                return isHighContrast;
            }

            set
            {
                isHighContrast = value;
            }
        }
    }
}
