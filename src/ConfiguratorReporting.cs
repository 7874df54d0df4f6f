/*
 * Binding of the report file, root <ReportSet>, with the members that ConfiguratorBase's
 * reporting methods write.
 */
using Altova.Xml;

namespace ConfiguratorReporting
{
    /// <summary>
    /// The Node of this root is the XmlDocument itself, as LoadFromFile and CreateDocument set it,
    /// so ReportSet.Append creates the root element with the document as owner.
    /// </summary>
    public class ConfiguratorReporting2 : Document<ConfiguratorReporting2>
    {
        /// <summary>
        /// Each read of First or Last runs SelectNodes again, so a ReportSet appended earlier is
        /// found on the next access.
        /// </summary>
        public ElementList<ReportSetType> ReportSet { get { return Elements<ReportSetType>("ReportSet"); } }
    }

    public class ReportSetType : TypeBase
    {
        public ElementList<ReportType> Report { get { return Elements<ReportType>("Report"); } }
    }

    public class ReportType : TypeBase
    {
        /// <summary>
        /// Written through ToText, which calls the DateTime's ToString: XmlConvert text in local
        /// mode, carrying the local offset.
        /// </summary>
        public Attribute<Altova.Types.DateTime> tstamp { get { return Attribute<Altova.Types.DateTime>("tstamp"); } }
        public ElementList<ProfileType> Profile { get { return Elements<ProfileType>("Profile"); } }
        public ElementList<siteType> site { get { return Elements<siteType>("site"); } }
        public ElementList<EngineerType> Engineer { get { return Elements<EngineerType>("Engineer"); } }
        public ElementList<ReportItemsType> ReportItems { get { return Elements<ReportItemsType>("ReportItems"); } }
    }

    public class ProfileType : TypeBase
    {
        public ElementList<Element<string>> Name { get { return Elements<Element<string>>("Name"); } }
        public ElementList<Element<string>> ID { get { return Elements<Element<string>>("ID"); } }
        /// <summary>
        /// Type2 is bound to the child element named Type.
        /// </summary>
        public ElementList<Element<string>> Type2 { get { return Elements<Element<string>>("Type"); } }
        public ElementList<Element<string>> Version { get { return Elements<Element<string>>("Version"); } }
        public ElementList<Element<string>> Description { get { return Elements<Element<string>>("Description"); } }
    }

    public class siteType : TypeBase
    {
        public ElementList<Element<string>> name { get { return Elements<Element<string>>("name"); } }
        public ElementList<Element<string>> siteid { get { return Elements<Element<string>>("siteid"); } }
        public ElementList<Element<string>> seats { get { return Elements<Element<string>>("seats"); } }
        public ElementList<Element<string>> machine { get { return Elements<Element<string>>("machine"); } }
    }

    public class EngineerType : TypeBase
    {
        public ElementList<Element<string>> name { get { return Elements<Element<string>>("name"); } }
        public ElementList<Element<string>> userid { get { return Elements<Element<string>>("userid"); } }
        public ElementList<Element<string>> department { get { return Elements<Element<string>>("department"); } }
        public ElementList<Element<string>> email { get { return Elements<Element<string>>("email"); } }
    }

    public class ReportItemsType : TypeBase
    {
        /// <summary>
        /// Items and manifests are both children of ReportItems, and each Append adds after all
        /// existing children, so the report keeps the order of the Append calls with the two kinds
        /// mixed.
        /// </summary>
        public ElementList<itemType> item { get { return Elements<itemType>("item"); } }
        public ElementList<manifestType> manifest { get { return Elements<manifestType>("manifest"); } }
    }

    /// <summary>
    /// A statistic with several results: its own result in the attributes, the rest as items.
    /// </summary>
    public class manifestType : itemType
    {
        /// <summary>
        /// These items are children of the manifest element, not of ReportItems, so the rows found
        /// by a statistic sit under the statistic's own row.
        /// </summary>
        public ElementList<itemType> item { get { return Elements<itemType>("item"); } }
    }

    public class itemType : TypeBase
    {
        /// <summary>
        /// Plain text; an absent attribute reads as an empty string.
        /// </summary>
        public Attribute<string> status { get { return Attribute<string>("status"); } }
        public Attribute<string> id { get { return Attribute<string>("id"); } }
        public Attribute<string> name { get { return Attribute<string>("name"); } }
        /// <summary>
        /// Written with XmlConvert as lowercase true or false; reading parses with
        /// XmlConvert.ToBoolean, so an absent attribute, which reads as empty text, throws a
        /// FormatException.
        /// </summary>
        public Attribute<bool> result { get { return Attribute<bool>("result"); } }
    }
}
