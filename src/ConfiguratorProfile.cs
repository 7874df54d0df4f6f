/*
 * Binding of the profile file, with the members that ConfiguratorBase.BuildResultBase reads.
 */
using System.Xml;
using Altova.Xml;

namespace ConfiguratorProfile
{
    public class ItemType : TypeBase
    {
        /// <summary>
        /// Binds an existing node directly, so a caller holding an XmlNode can read an item without
        /// loading a document first.
        /// </summary>
        public ItemType(XmlNode node) : base(node)
        {
        }

        /// <summary>
        /// A missing attribute reads as empty text, since GetAttribute gives an empty string for
        /// it.
        /// </summary>
        public Attribute<string> id { get { return Attribute<string>("id"); } }
        public Attribute<string> status { get { return Attribute<string>("status"); } }
        public ElementList<Element<string>> Name { get { return Elements<Element<string>>("Name"); } }
        public ElementList<SignatureType> Signature { get { return Elements<SignatureType>("Signature"); } }
    }

    public class SignatureType : TypeBase
    {
        public ElementList<testType> test2 { get { return Elements<testType>("test"); } }
    }

    public class testType : TypeBase
    {
        /// <summary>
        /// The text of each type element is parsed with XmlConvert.ToInt32 when Value is read, so
        /// text that is not an integer throws at that point.
        /// </summary>
        public ElementList<Element<int>> type2 { get { return Elements<Element<int>>("type"); } }
    }

    public class statitemType : TypeBase
    {
        public statitemType(XmlNode node) : base(node)
        {
        }

        public Attribute<string> ID { get { return Attribute<string>("ID"); } }
        public ElementList<Element<string>> Name { get { return Elements<Element<string>>("Name"); } }
        /// <summary>
        /// statvalue elements are bound as testType, so a statistic reads its type numbers the same
        /// way a test does.
        /// </summary>
        public ElementList<testType> statvalue { get { return Elements<testType>("statvalue"); } }
    }
}
