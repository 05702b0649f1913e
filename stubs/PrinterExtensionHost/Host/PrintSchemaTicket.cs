// Stand-in for the Windows printer-extension API (printerextension.dll): a print ticket held in memory and
// committed to PrintTicket.xml of its queue folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension.Host
{
    /// <summary>
    /// A print ticket: the bytes of its Print Schema XML, and the capabilities file of its device.
    /// </summary>
    internal sealed class PrintSchemaTicket : IPrintSchemaTicket
    {
        #region Fields

        /// <summary>The Print Schema framework namespace.</summary>
        private static readonly XNamespace Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        private readonly string ticketPath;
        private readonly string capabilitiesPath;
        private byte[] xml;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintSchemaTicket"/> class.
        /// </summary>
        /// <param name="xml">The XML of the ticket.</param>
        /// <param name="ticketPath">The file a commit writes, or null for a ticket not kept in a file.</param>
        /// <param name="capabilitiesPath">The capabilities file of the device.</param>
        private PrintSchemaTicket(byte[] xml, string ticketPath, string capabilitiesPath)
        {
            this.xml = xml;
            this.ticketPath = ticketPath;
            this.capabilitiesPath = capabilitiesPath;
        }

        /// <summary>
        /// Reads the ticket of a queue from its file.
        /// </summary>
        /// <param name="ticketPath">The ticket file.</param>
        /// <param name="capabilitiesPath">The capabilities file of the device.</param>
        /// <returns>The ticket.</returns>
        internal static PrintSchemaTicket Load(string ticketPath, string capabilitiesPath)
        {
            return new PrintSchemaTicket(File.ReadAllBytes(ticketPath), ticketPath, capabilitiesPath);
        }

        #endregion

        #region IPrintSchemaTicket

        /// <summary>
        /// Creates an operation that, on Start, completes with a new ticket (not kept in a file) holding a copy
        /// of this ticket without the features and parameters that the capabilities do not define.
        /// </summary>
        /// <returns>The operation.</returns>
        public IPrintSchemaAsyncOperation ValidateAsync()
        {
            return new PrintSchemaAsyncOperation(() => new PrintSchemaTicket(this.Validate(), null, this.capabilitiesPath));
        }

        /// <summary>
        /// Creates an operation that, on Start, copies the XML of <paramref name="printTicketCommit"/> into this
        /// ticket, writes the ticket file and completes with this ticket.
        /// </summary>
        /// <param name="printTicketCommit">The ticket whose XML is committed.</param>
        /// <returns>The operation.</returns>
        public IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit)
        {
            if (printTicketCommit == null)
            {
                throw new ArgumentNullException(nameof(printTicketCommit));
            }

            return new PrintSchemaAsyncOperation(() =>
            {
                this.Commit(printTicketCommit);
                return this;
            });
        }

        /// <summary>
        /// Parses the current XML of the ticket; malformed XML throws <see cref="XmlException"/>.
        /// </summary>
        public void NotifyXmlChanged()
        {
            Parse(this.xml);
        }

        /// <inheritdoc />
        public IPrintSchemaCapabilities GetCapabilities()
        {
            return new PrintSchemaCapabilities(this.capabilitiesPath);
        }

        /// <summary>
        /// Returns a stream over a copy of the XML of the ticket.
        /// </summary>
        /// <returns>A readable, seekable stream.</returns>
        public Stream GetReadStream()
        {
            return new MemoryStream((byte[])this.xml.Clone(), false);
        }

        /// <summary>
        /// Returns an empty stream whose bytes replace the XML of the ticket when it is closed.
        /// </summary>
        /// <returns>A writable stream.</returns>
        public Stream GetWriteStream()
        {
            return new TicketWriteStream(bytes => this.xml = bytes);
        }

        #endregion

        #region Operations

        /// <summary>
        /// Copies the XML of another ticket into this one and writes the ticket file, if any.
        /// </summary>
        private void Commit(IPrintSchemaTicket source)
        {
            using (Stream stream = source.GetReadStream())
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                this.xml = copy.ToArray();
            }

            if (this.ticketPath != null)
            {
                File.WriteAllBytes(this.ticketPath, this.xml);
            }
        }

        /// <summary>
        /// Returns the XML of this ticket without the root's psf:Feature and psf:ParameterInit elements whose
        /// name is not a psf:Feature or psf:ParameterDef of the capabilities.
        /// </summary>
        private byte[] Validate()
        {
            XDocument capabilities = XDocument.Load(this.capabilitiesPath);
            HashSet<string> defined = new HashSet<string>(
                capabilities.Root.Elements()
                    .Where(e => e.Name == Psf + "Feature" || e.Name == Psf + "ParameterDef")
                    .Select(e => ResolveName(e)));

            XDocument ticket = Parse(this.xml);
            List<XElement> undefined = ticket.Root.Elements()
                .Where(e => e.Name == Psf + "Feature" || e.Name == Psf + "ParameterInit")
                .Where(e => !defined.Contains(ResolveName(e)))
                .ToList();
            foreach (XElement element in undefined)
            {
                element.Remove();
            }

            using (MemoryStream stream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    ticket.Save(writer);
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Parses Print Schema XML.
        /// </summary>
        private static XDocument Parse(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes, false))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Resolves the QName in the name attribute of an element to <c>{namespace}local</c>; a name whose prefix
        /// is not declared is returned as written.
        /// </summary>
        private static string ResolveName(XElement element)
        {
            string name = ((string)element.Attribute("name") ?? string.Empty).Trim();
            int colon = name.IndexOf(':');
            XNamespace ns = colon < 0
                ? element.GetDefaultNamespace()
                : element.GetNamespaceOfPrefix(name.Substring(0, colon));
            if (ns == null)
            {
                return name;
            }

            return "{" + ns.NamespaceName + "}" + name.Substring(colon + 1);
        }

        #endregion
    }
}
