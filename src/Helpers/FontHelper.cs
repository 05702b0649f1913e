namespace Microsoft.Samples.Printing.PrinterExtension.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Globalization;

    /// <summary>
    /// Names of the fonts installed on the system.
    /// </summary>
    public class FontHelper
    {
        #region Public Methods

        /// <summary>
        /// Returns the family names of the installed fonts, each in the current UI language.
        /// </summary>
        /// <returns>The family names, in the order the system lists them.</returns>
        public List<string> EnumFontNames()
        {
            List<string> names = new List<string>();
            int language = CultureInfo.CurrentUICulture.LCID;

            using (InstalledFontCollection fonts = new InstalledFontCollection())
            {
                foreach (FontFamily family in fonts.Families)
                {
                    names.Add(family.GetName(language));
                }
            }

            return names;
        }

        /// <summary>
        /// Returns the name of the font family in the current UI language. A family that is not
        /// installed, or an empty name, gives the name back unchanged.
        /// </summary>
        /// <param name="name">Family name in any language, for example "MS Gothic".</param>
        /// <returns>The family name in the current UI language, or name.</returns>
        public string GetCurrentLocaleFontName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            try
            {
                using (FontFamily family = new FontFamily(name))
                {
                    return family.GetName(CultureInfo.CurrentUICulture.LCID);
                }
            }
            catch (ArgumentException)
            {
                // The family is not installed.
                return name;
            }
        }

        #endregion
    }
}
