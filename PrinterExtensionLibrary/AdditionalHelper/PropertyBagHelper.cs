using System;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace PrinterExtensionLibrary.AdditionalHelper
{
    /// <summary>
    /// Reads and writes the driver (PERDEVMODE), queue and user property bags of a driver event.
    /// Reads of a missing name give a default instead of the error.
    /// </summary>
    public class PropertyBagHelper
    {
        public enum PROPERTYBAGTYPE { PERDEVMODE, QUEUE, USER }

        public enum DATATYPE { STRING }

        private readonly PrinterExtensionEventArgs eventArgs;

        public PropertyBagHelper(PrinterExtensionEventArgs eventArgs)
        {
            this.eventArgs = eventArgs;
        }

        private IPrinterPropertyBag GetBag(PROPERTYBAGTYPE type)
        {
            switch (type)
            {
                case PROPERTYBAGTYPE.PERDEVMODE:
                    return this.eventArgs.DriverProperties;
                case PROPERTYBAGTYPE.QUEUE:
                    return this.eventArgs.Queue.GetProperties();
                default:
                    return this.eventArgs.UserProperties;
            }
        }

        #region Get
        /// <summary>
        /// The string of the name; "" when missing.
        /// </summary>
        public string GetString(PROPERTYBAGTYPE type, string name)
        {
            try
            {
                return this.GetBag(type).GetString(name) ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The integer of the name; 0 when missing.
        /// </summary>
        public int GetInt(PROPERTYBAGTYPE type, string name)
        {
            try
            {
                return this.GetBag(type).GetInt(name);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The bytes of the name; null when missing.
        /// </summary>
        public byte[] GetBytes(PROPERTYBAGTYPE type, string name)
        {
            try
            {
                return this.GetBag(type).GetBytes(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The value of the name as a string.
        /// </summary>
        public string GetValueByString(PROPERTYBAGTYPE type, string name, DATATYPE dataType)
        {
            return this.GetString(type, name);
        }

        /// <summary>
        /// The value of the name in the queue bag as a string.
        /// </summary>
        public string GetQueuePropertyValueByString(string name, DATATYPE dataType)
        {
            return this.GetValueByString(PROPERTYBAGTYPE.QUEUE, name, dataType);
        }
        #endregion

        #region Set
        /// <summary>
        /// Writes a string; errors of the bag pass through.
        /// </summary>
        public void SetString(PROPERTYBAGTYPE type, string name, string value)
        {
            this.GetBag(type).SetString(name, value);
        }

        /// <summary>
        /// Writes bytes; errors of the bag pass through.
        /// </summary>
        public void SetBytes(PROPERTYBAGTYPE type, string name, byte[] value)
        {
            this.GetBag(type).SetBytes(name, value);
        }
        #endregion
    }
}
