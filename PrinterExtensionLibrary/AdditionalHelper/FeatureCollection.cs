/*
 * Loads the capabilities and the ticket XML of DisplayedPrintTicket once, when the collection is
 * built. Each psf:Feature of the capabilities becomes a pick-one feature, and each integer or
 * string psf:ParameterDef becomes a numeric or string feature, with its value taken from the
 * ticket or else from the default. Each feature holds this collection as Owner, and a value change
 * calls WriteFeature, which edits the one in-memory ticket and saves the whole document back. The
 * rule methods walk the list and change values, so every change they make also rewrites the
 * ticket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// The features of the displayed print ticket, built from its capabilities. Every value
    /// change is written back into the ticket.
    /// </summary>
    public class FeatureCollection : IEnumerable<Feature>
    {
        #region Print Schema names
        /// <summary>
        /// Capabilities and ticket elements are matched in this namespace, but their "name"
        /// attributes are unqualified and compared by local name only.
        /// </summary>
        private static readonly XNamespace Psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";
        #endregion

        /// <summary>
        /// Used at load and again on every write to reach DisplayedPrintTicket.
        /// </summary>
        private readonly PrintHelperManager printHelperManager;
        private readonly List<Feature> features = new List<Feature>();
        /// <summary>
        /// The single ticket copy that every WriteFeature edits in place and saves whole, so
        /// changes to different features pile up in it.
        /// </summary>
        private readonly XDocument ticket;

        #region Constructor
        /// <summary>
        /// Reads the capabilities and the ticket of DisplayedPrintTicket.
        /// </summary>
        internal FeatureCollection(PrintHelperManager printHelperManager)
        {
            this.printHelperManager = printHelperManager;
            IPrintSchemaTicket printTicket = printHelperManager.DisplayedPrintTicket;

            XDocument capabilities;
            using (Stream stream = printTicket.GetCapabilities().GetReadStream())
            {
                capabilities = XDocument.Load(stream);
            }

            using (Stream stream = printTicket.GetReadStream())
            {
                this.ticket = XDocument.Load(stream);
            }

            // Only direct children of the root are read; any element that is neither a Feature nor
            // a ParameterDef leaves feature null and is skipped.
            foreach (XElement element in capabilities.Root.Elements())
            {
                Feature feature = null;
                if (element.Name == Psf + "Feature")
                {
                    feature = this.MakePickOne(element);
                }
                else if (element.Name == Psf + "ParameterDef")
                {
                    feature = this.MakeParameter(element);
                }

                if (feature != null)
                {
                    // The prefixed name is kept so that GetOrAddTicketElement can write it
                    // unchanged into a new ticket element.
                    feature.QualifiedName = (string)element.Attribute("name");
                    feature.DisplayName = GetProperty(element, "DisplayName");
                    // Owner is set only after MakePickOne or MakeParameter returns, so any
                    // WriteToTicket reached while the first value is set finds no owner and leaves
                    // the ticket untouched.
                    feature.Owner = this;
                    this.features.Add(feature);
                }
            }
        }

        private Feature_PickOne MakePickOne(XElement element)
        {
            Feature_PickOne feature = new Feature_PickOne() { FeatureName = LocalName((string)element.Attribute("name")) };
            foreach (XElement option in element.Elements(Psf + "Option"))
            {
                // An option counts as constrained when the attribute exists and its local name is
                // not None; "xx:None" and a missing attribute both give false.
                string constrained = (string)option.Attribute("constrained");
                feature.Options.Add(new Option_PickOne()
                {
                    QualifiedName = (string)option.Attribute("name"),
                    OptionName = LocalName((string)option.Attribute("name")),
                    DisplayName = GetProperty(option, "DisplayName"),
                    Constrained = constrained != null && LocalName(constrained) != "None"
                });
            }

            // If the ticket has no matching Feature, or its first Option has no name, selectedName
            // is null; whatever SelectByName then leaves, a null selection falls back to
            // SetDefault.
            XElement selected = this.FindTicketElement("Feature", feature.FeatureName);
            string selectedName = (selected == null) ? null : LocalName((string)selected.Elements(Psf + "Option").Select(o => o.Attribute("name")).FirstOrDefault());
            feature.SelectByName(selectedName);
            if (feature.SelectedOption == null)
            {
                feature.SetDefault();
            }

            return feature;
        }

        private Feature MakeParameter(XElement element)
        {
            string key = LocalName((string)element.Attribute("name"));
            // "xsd:integer" gives "integer"; a missing DataType gives null, which matches neither
            // branch, so the parameter is dropped.
            string dataType = LocalName(GetProperty(element, "DataType"));
            string defaultValue = GetProperty(element, "DefaultValue") ?? string.Empty;
            XElement init = this.FindTicketElement("ParameterInit", key);
            // Because ?? binds tighter than ?:, a ParameterInit with no psf:Value yields an empty
            // string, while a missing ParameterInit yields the default.
            string value = (init == null) ? defaultValue : (string)init.Element(Psf + "Value") ?? string.Empty;

            if (dataType == "integer")
            {
                // ToDecimal turns a missing or unparseable bound into 0, and Multiple falls back
                // to "1", that is, a step of 1.
                return new Feature_Numeric()
                {
                    FeatureName = key,
                    MinValue = ToDecimal(GetProperty(element, "MinValue")),
                    MaxValue = ToDecimal(GetProperty(element, "MaxValue")),
                    Multiple = ToDecimal(GetProperty(element, "Multiple") ?? "1"),
                    DefaultValue = ToDecimal(defaultValue),
                    Value = ToDecimal(value)
                };
            }

            // Any other data type gives no feature, so the constructor skips it.
            if (dataType != "string")
            {
                return null;
            }

            Feature_String feature;
            // Only these three keys get special string subclasses; every other string parameter is
            // a plain Feature_String.
            switch (key)
            {
                case "JobBitmapWatermarkFile":
                    feature = new Feature_FilePath();
                    break;
                case "JobNPDLFormFile":
                    feature = new Feature_NPDLFormInfo();
                    break;
                case "JobSeparatorString":
                    feature = new Feature_SeparatorString();
                    break;
                default:
                    feature = new Feature_String();
                    break;
            }

            feature.FeatureName = key;
            feature.DefaultValue = defaultValue;
            // The decimal is truncated by the int cast; a missing MinLength or MaxLength gives 0.
            feature.SetRangeMin((int)ToDecimal(GetProperty(element, "MinLength")));
            feature.SetRangeMax((int)ToDecimal(GetProperty(element, "MaxLength")));
            feature.SetStringValueWithoutEvent(value);
            return feature;
        }
        #endregion

        #region Access
        /// <summary>
        /// The feature of the key; null when the capabilities do not define it.
        /// </summary>
        public Feature this[string key]
        {
            // Linear search by local name; if two features share a name, the first one added wins.
            get { return this.features.FirstOrDefault(f => f.FeatureName == key); }
        }

        public IEnumerator<Feature> GetEnumerator()
        {
            return this.features.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region Rules
        /// <summary>
        /// Moves each pick-one feature off a selected option that is constrained or listed in the
        /// PERDEVMODE property VP_Const_&lt;key&gt;, to its first option that is neither.
        /// </summary>
        public void ResolveConstForPropertyOpen()
        {
            foreach (Feature_PickOne feature in this.features.OfType<Feature_PickOne>())
            {
                // The property is a comma list; "A4,Letter" gives two names. An empty string
                // splits into one empty entry, which matches only an option with an empty name.
                string[] constOptions = this.printHelperManager.PropBagHelper.GetString(PropertyBagHelper.PROPERTYBAGTYPE.PERDEVMODE, "VP_Const_" + feature.FeatureName).Split(',');
                Func<Option_PickOne, bool> isConst = o => o.Constrained || constOptions.Contains(o.OptionName);

                if (feature.SelectedOption != null && isConst(feature.SelectedOption))
                {
                    // Options are tried in capabilities order. If every option is constrained, the
                    // current selection stays.
                    Option_PickOne allowed = feature.Options.FirstOrDefault(o => !isConst(o));
                    if (allowed != null)
                    {
                        feature.SelectedOption = allowed;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every feature to its default. The *_Admin features keep their values unless an
        /// administrator opened the preferences from the printers folder; the *_LoginName_*
        /// features always keep theirs. When headfootlimit_set, the header and footer defaults
        /// are cut to their RangeMax.
        /// </summary>
        public void UpdateToDefault(PrintHelperManager printHelperManager, bool isApp, bool headfootlimit_set, bool isAdministrators)
        {
            foreach (Feature feature in this.features)
            {
                // _Admin features are reset only for an administrator outside the app; an
                // administrator with isApp true still keeps them.
                if (feature.FeatureName.EndsWith("_Admin") && !(isAdministrators && !isApp))
                {
                    continue;
                }

                if (feature.FeatureName.Contains("_LoginName_"))
                {
                    continue;
                }

                Feature_String header = feature as Feature_String;
                if (headfootlimit_set && header != null && (feature.FeatureName == "JobAnnotationHeader" || feature.FeatureName == "JobAnnotationFooter"))
                {
                    // Instead of SetDefault, the default passes through Base64Decode,
                    // CutExtraChars with RangeMax and Base64Code before it is set.
                    header.SetStringValue(Utilities.Base64Code(Utilities.CutExtraChars(Utilities.Base64Decode(header.DefaultValue), header.RangeMax)));
                }
                else
                {
                    feature.SetDefault();
                }
            }
        }
        #endregion

        #region Ticket
        /// <summary>
        /// Rewrites the feature's element of the ticket (created when missing) and writes the XML
        /// into DisplayedPrintTicket.
        /// </summary>
        internal void WriteFeature(Feature feature)
        {
            Feature_PickOne pickOne = feature as Feature_PickOne;
            if (pickOne != null)
            {
                // RemoveNodes clears any earlier Option, so the element holds at most one; with no
                // selection, the Feature element is left empty.
                XElement element = this.GetOrAddTicketElement("Feature", feature);
                element.RemoveNodes();
                if (pickOne.SelectedOption != null)
                {
                    element.Add(new XElement(Psf + "Option", new XAttribute("name", pickOne.SelectedOption.QualifiedName)));
                }
            }
            else
            {
                Feature_Numeric numeric = feature as Feature_Numeric;
                string type = (numeric != null) ? "integer" : "string";
                // Rounding is away from zero, so 2.5 gives "3" and -2.5 gives "-3". The invariant
                // culture keeps out group separators.
                string value = (numeric != null)
                    ? Math.Round(numeric.Value, 0, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture)
                    : ((Feature_String)feature).StringValue;

                XElement element = this.GetOrAddTicketElement("ParameterInit", feature);
                element.RemoveNodes();
                // xsi:type uses the prefix the ticket already gives the XSD namespace, so it may
                // not be "xsd"; for example, "xsd:integer".
                element.Add(new XElement(Psf + "Value", new XAttribute(Xsi + "type", this.Prefixed(XsdNamespace, "xsd") + ":" + type), value));
            }

            IPrintSchemaTicket printTicket = this.printHelperManager.DisplayedPrintTicket;
            // The whole document is written, not just the changed element, and NotifyXmlChanged is
            // called only after the stream is closed.
            using (Stream stream = printTicket.GetWriteStream())
            {
                this.ticket.Save(stream);
            }

            printTicket.NotifyXmlChanged();
        }

        private XElement FindTicketElement(string kind, string key)
        {
            // Matching by local name ignores prefix differences between the capabilities and the
            // ticket; an element without a name gives null and never matches.
            return this.ticket.Root.Elements(Psf + kind).FirstOrDefault(e => LocalName((string)e.Attribute("name")) == key);
        }

        private XElement GetOrAddTicketElement(string kind, Feature feature)
        {
            XElement element = this.FindTicketElement(kind, feature.FeatureName);
            if (element == null)
            {
                // A new element is appended after the root's existing children.
                element = new XElement(Psf + kind, new XAttribute("name", feature.QualifiedName));
                this.ticket.Root.Add(element);
            }

            return element;
        }

        /// <summary>
        /// Prefix of the namespace in the ticket; declared on the root when missing.
        /// </summary>
        private string Prefixed(string ns, string prefix)
        {
            string existing = this.ticket.Root.GetPrefixOfNamespace(ns);
            if (existing != null)
            {
                return existing;
            }

            // Declares xmlns:prefix on the root, so later calls find it through
            // GetPrefixOfNamespace.
            this.ticket.Root.SetAttributeValue(XNamespace.Xmlns + prefix, ns);
            return prefix;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Local part of a QName: "ns0000:JobColorMode" gives "JobColorMode".
        /// </summary>
        private static string LocalName(string qualifiedName)
        {
            if (qualifiedName == null)
            {
                return null;
            }

            // Without a colon, IndexOf returns -1 and Substring(0) returns the whole string, so
            // "JobColorMode" stays as it is.
            return qualifiedName.Substring(qualifiedName.IndexOf(':') + 1);
        }

        /// <summary>
        /// Text of the psf:Value of the element's psf:Property of that local name.
        /// </summary>
        private static string GetProperty(XElement element, string name)
        {
            XElement property = element.Elements(Psf + "Property").FirstOrDefault(p => LocalName((string)p.Attribute("name")) == name);
            // A Property without a psf:Value gives null, just as a missing Property does.
            return (property == null) ? null : (string)property.Element(Psf + "Value");
        }

        private static decimal ToDecimal(string text)
        {
            decimal value;
            // NumberStyles.Number accepts a sign, a decimal point and thousands separators but no
            // exponent; "1,000" gives 1000, and null or bad text gives 0.
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
        #endregion
    }
}
