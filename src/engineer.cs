/*
 * Binding of the engineer file (configurator.xml), root <Engineer>, with the members that
 * ConfiguratorBase.LoadEngineerInfo reads.
 */
using Altova.Xml;

namespace engineer
{
    /// <summary>
    /// Loaded through LoadFromFile, which sets XmlResolver to null so no external DTD or entity is
    /// fetched while the file is parsed.
    /// </summary>
    public class engineer2 : Document<engineer2>
    {
        /// <summary>
        /// SelectNodes on the document node matches the root element only when it is named
        /// Engineer; any other root leaves this list empty.
        /// </summary>
        public ElementList<EngineerType> Engineer3 { get { return Elements<EngineerType>("Engineer"); } }
    }

    public class EngineerType : TypeBase
    {
        /// <summary>
        /// Each of these lists gives null from First when the element is absent, so reading
        /// First.Value on a missing element throws a NullReferenceException.
        /// </summary>
        public ElementList<Element<string>> name { get { return Elements<Element<string>>("name"); } }
        public ElementList<Element<string>> userid { get { return Elements<Element<string>>("userid"); } }
        public ElementList<Element<string>> department { get { return Elements<Element<string>>("department"); } }
        public ElementList<Element<string>> email { get { return Elements<Element<string>>("email"); } }
        /// <summary>
        /// Parsed with XmlConvert.ToBoolean, which takes true, false, 1 or 0; any other text throws
        /// when Value is read.
        /// </summary>
        public ElementList<Element<bool>> ProfileMaintainer { get { return Elements<Element<bool>>("ProfileMaintainer"); } }
        public ElementList<licenseType> license { get { return Elements<licenseType>("license"); } }
        public ElementList<sqlconnectType> sqlconnect { get { return Elements<sqlconnectType>("sqlconnect"); } }
        public ElementList<siteType> site { get { return Elements<siteType>("site"); } }
    }

    public class licenseType : TypeBase
    {
        /// <summary>
        /// License fields are kept as text and are not parsed by the binding.
        /// </summary>
        public ElementList<Element<string>> tag { get { return Elements<Element<string>>("tag"); } }
        public ElementList<Element<string>> location { get { return Elements<Element<string>>("location"); } }
        public ElementList<Element<string>> fingerprint { get { return Elements<Element<string>>("fingerprint"); } }
        public ElementList<Element<string>> key { get { return Elements<Element<string>>("key"); } }
        public ElementList<Element<string>> activation { get { return Elements<Element<string>>("activation"); } }
    }

    public class sqlconnectType : TypeBase
    {
        public ElementList<Element<string>> host { get { return Elements<Element<string>>("host"); } }
        public ElementList<Element<string>> port { get { return Elements<Element<string>>("port"); } }
        public ElementList<Element<string>> database { get { return Elements<Element<string>>("database"); } }
        public ElementList<Element<string>> username { get { return Elements<Element<string>>("username"); } }
        public ElementList<Element<string>> password { get { return Elements<Element<string>>("password"); } }
    }

    public class siteType : TypeBase
    {
        public ElementList<Element<string>> name { get { return Elements<Element<string>>("name"); } }
        public ElementList<Element<string>> siteid { get { return Elements<Element<string>>("siteid"); } }
        /// <summary>
        /// seats stays text, so the binding does not reject a count that is not a number.
        /// </summary>
        public ElementList<Element<string>> seats { get { return Elements<Element<string>>("seats"); } }
        /// <summary>
        /// Once copied into Site.ReportPath, a relative value is resolved by BuildWithPath against
        /// the engineer file's folder; a ReportPath already set before loading, such as the one
        /// from the command line, is kept.
        /// </summary>
        public ElementList<Element<string>> PathReport { get { return Elements<Element<string>>("PathReport"); } }
    }
}
