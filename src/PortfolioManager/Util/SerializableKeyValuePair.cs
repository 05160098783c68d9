/*
 * Mutable generic key/value pair whose public setters let XmlSerializer write and read both parts
 * as XML attributes named Key and Value.
 */
namespace PortfolioManager.Util
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public struct SerializableKeyValuePair<K, V>
    {
        private K key;
        private V value;

        [XmlAttribute("Key")]
        public K Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        [XmlAttribute("Value")]
        public V Value
        {
            get
            {
                return value;
            }
            set
            {
                // The `this.` prefix is required because the setter's implicit parameter, also
                // called value, hides the field.
                this.value = value;
            }
        }
    }
}
