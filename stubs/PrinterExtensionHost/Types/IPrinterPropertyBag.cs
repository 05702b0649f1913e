// Stand-in for the Windows printer-extension API (printerextension.dll): a bag of named printer properties.
namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>
    /// A bag of named properties of a printer, a queue or a user.
    /// </summary>
    public interface IPrinterPropertyBag
    {
        /// <summary>
        /// Returns a string property.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The value.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">No property has this name.</exception>
        string GetString(string name);

        /// <summary>
        /// Adds or replaces a string property.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        void SetString(string name, string value);

        /// <summary>
        /// Returns an integer property.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The value.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">No property has this name.</exception>
        int GetInt(string name);

        /// <summary>
        /// Returns a byte-array property.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The value.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">No property has this name.</exception>
        byte[] GetBytes(string name);

        /// <summary>
        /// Adds or replaces a byte-array property.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        void SetBytes(string name, byte[] value);
    }
}
