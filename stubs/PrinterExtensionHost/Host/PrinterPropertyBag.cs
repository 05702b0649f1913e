// Stand-in for the Windows printer-extension API (printerextension.dll): a property bag kept as an XML file
// (<PropertyBag><Property name="..." type="string|int|bytes">value</Property>...</PropertyBag>, bytes as base64).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A property bag read from its file when created and written back to it on every Set.
    /// </summary>
    internal sealed class PrinterPropertyBag : IPrinterPropertyBag
    {
        #region Fields

        private const string StringType = "string";
        private const string IntType = "int";
        private const string BytesType = "bytes";

        private readonly string filePath;
        private readonly bool writable;
        private readonly List<Entry> entries = new List<Entry>();
        private readonly List<XComment> leadingComments = new List<XComment>();

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterPropertyBag"/> class; a missing file is an empty bag.
        /// </summary>
        /// <param name="filePath">The file of the bag.</param>
        /// <param name="writable">Whether the bag accepts writes.</param>
        internal PrinterPropertyBag(string filePath, bool writable)
        {
            this.filePath = filePath;
            this.writable = writable;

            if (File.Exists(filePath))
            {
                XDocument document = XDocument.Load(filePath);
                this.leadingComments.AddRange(document.Root.NodesBeforeSelf().OfType<XComment>());
                foreach (XElement property in document.Root.Elements("Property"))
                {
                    string name = (string)property.Attribute("name");
                    if (name != null)
                    {
                        this.Put(name, (string)property.Attribute("type") ?? StringType, property.Value);
                    }
                }
            }
        }

        #endregion

        #region IPrinterPropertyBag

        /// <inheritdoc />
        public string GetString(string name)
        {
            return this.Find(name, StringType).Text;
        }

        /// <inheritdoc />
        public void SetString(string name, string value)
        {
            this.Set(name, StringType, value ?? string.Empty);
        }

        /// <summary>
        /// Returns an integer property; a string property is parsed.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The value.</returns>
        public int GetInt(string name)
        {
            Entry entry = this.Find(name, IntType, StringType);
            return int.Parse(entry.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <inheritdoc />
        public byte[] GetBytes(string name)
        {
            return Convert.FromBase64String(this.Find(name, BytesType).Text.Trim());
        }

        /// <summary>
        /// Adds or replaces a byte-array property; null is stored as no bytes.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="value">The value.</param>
        public void SetBytes(string name, byte[] value)
        {
            this.Set(name, BytesType, Convert.ToBase64String(value ?? new byte[0]));
        }

        #endregion

        #region Storage

        /// <summary>
        /// Returns the entry of a name, checking that its type is one of the given types.
        /// </summary>
        private Entry Find(string name, params string[] types)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Entry entry = this.entries.Find(e => e.Name == name);
            if (entry == null)
            {
                throw new KeyNotFoundException("The property bag has no property named '" + name + "'.");
            }

            if (Array.IndexOf(types, entry.Type) < 0)
            {
                throw new InvalidCastException("The property '" + name + "' is of type '" + entry.Type + "'.");
            }

            return entry;
        }

        /// <summary>
        /// Adds or replaces an entry and writes the file.
        /// </summary>
        private void Set(string name, string type, string text)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (!this.writable)
            {
                throw new UnauthorizedAccessException("Access to the property bag is denied.");
            }

            this.Put(name, type, text);
            this.Save();
        }

        /// <summary>
        /// Adds or replaces an entry in memory.
        /// </summary>
        private void Put(string name, string type, string text)
        {
            Entry entry = this.entries.Find(e => e.Name == name);
            if (entry == null)
            {
                this.entries.Add(new Entry(name, type, text));
            }
            else
            {
                entry.Type = type;
                entry.Text = text;
            }
        }

        /// <summary>
        /// Writes every entry to the file of the bag, keeping the comments that came before its root.
        /// </summary>
        private void Save()
        {
            XDocument document = new XDocument(this.leadingComments.Select(c => new XComment(c)));
            XElement root = new XElement("PropertyBag");
            document.Add(root);
            foreach (Entry entry in this.entries)
            {
                root.Add(new XElement(
                    "Property",
                    new XAttribute("name", entry.Name),
                    new XAttribute("type", entry.Type),
                    entry.Text));
            }

            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter writer = XmlWriter.Create(this.filePath, settings))
            {
                document.Save(writer);
            }
        }

        #endregion

        #region Entry

        /// <summary>
        /// One property: name, type and value as written in the file.
        /// </summary>
        private sealed class Entry
        {
            internal Entry(string name, string type, string text)
            {
                this.Name = name;
                this.Type = type;
                this.Text = text;
            }

            internal string Name { get; }

            internal string Type { get; set; }

            internal string Text { get; set; }
        }

        #endregion
    }
}
