/*
 * Wraps a LicenseEditionType so that XML serialization writes it as the enum member's name in
 * element text and reads it back from that text. Implicit conversions in both directions let the
 * wrapper and the bare enum be used in place of each other in assignments and arguments.
 */
using PortfolioManager.License;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PortfolioManager.License.CustomGenerator
{
    public class LicenseEditionTypeXmlSerializer : IXmlSerializable
    {
        public LicenseEditionTypeXmlSerializer(LicenseEditionType licenseEditionType)
        {
            this.LicenseEditionType = licenseEditionType;
        }

        /// <summary>
        /// The serializer can create the wrapper through this parameterless constructor.
        /// Professional is the value that stays if ReadXml finds no text it can parse.
        /// </summary>
        public LicenseEditionTypeXmlSerializer()
        {
            LicenseEditionType = LicenseEditionType.Professional;
        }

        public LicenseEditionType LicenseEditionType
        {
            get;
            set;
        }

        public static implicit operator LicenseEditionTypeXmlSerializer(LicenseEditionType licenseEditionType)
        {
            return new LicenseEditionTypeXmlSerializer(licenseEditionType);
        }

        public static implicit operator LicenseEditionType(LicenseEditionTypeXmlSerializer licenseEditionTypeXmlSerializer)
        {
            return licenseEditionTypeXmlSerializer.LicenseEditionType;
        }
        #region IXmlSerializable Members
        
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadString consumes the element's text. If Enum.TryParse rejects it, as with an
            // empty element or an unknown name, the current value is kept.
            if (!Enum.TryParse<LicenseEditionType>(reader.ReadString(), out LicenseEditionType result))
                return;

            LicenseEditionType = result;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(LicenseEditionType.ToString());
        }
        #endregion
    }
}
