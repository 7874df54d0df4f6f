/*
 * Stand-in for the runtime library of the XML data-binding code generator that wrote the binding
 * classes (engineer, ConfiguratorProfile, ConfiguratorReporting). No package registry serves it,
 * so this holds only what those classes use, over System.Xml: a wrapper of a node, the list of a
 * node's same-named child elements, a typed attribute, a typed text element, a document, and the
 * xs:dateTime value type. Values turn between text and string, int and bool; null is written as
 * empty text.
 */
using System.Globalization;
using System.Xml;

namespace Altova.Types
{
    /// <summary>
    /// An xs:dateTime value.
    /// </summary>
    public class DateTime
    {
        private System.DateTime _value;

        public static DateTime Now
        {
            get { return new DateTime { _value = System.DateTime.Now }; }
        }

        public override string ToString()
        {
            return XmlConvert.ToString(_value, XmlDateTimeSerializationMode.Local);
        }
    }
}

namespace Altova.Xml
{
    /// <summary>
    /// Wraps one node of a document.
    /// </summary>
    public class TypeBase
    {
        public XmlNode Node;

        public TypeBase()
        {
        }

        public TypeBase(XmlNode node)
        {
            Node = node;
        }

        protected ElementList<T> Elements<T>(string name) where T : TypeBase, new()
        {
            return new ElementList<T>(Node, name);
        }

        protected Attribute<V> Attribute<V>(string name)
        {
            return new Attribute<V>((XmlElement)Node, name);
        }

        internal static V FromText<V>(string text)
        {
            if (typeof(V) == typeof(int))
                return (V)(object)XmlConvert.ToInt32(text);
            if (typeof(V) == typeof(bool))
                return (V)(object)XmlConvert.ToBoolean(text);
            return (V)(object)text;
        }

        internal static string ToText(object value)
        {
            if (value is bool)
                return XmlConvert.ToString((bool)value);
            return value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The child elements of one name under a node, in document order.
    /// </summary>
    public class ElementList<T> where T : TypeBase, new()
    {
        private readonly XmlNode _parent;
        private readonly string _name;

        public ElementList(XmlNode parent, string name)
        {
            _parent = parent;
            _name = name;
        }

        private T At(int index)
        {
            XmlNodeList nl = _parent.SelectNodes(_name);
            if (nl.Count == 0)
                return null;
            return new T { Node = nl[index < 0 ? nl.Count - 1 : index] };
        }

        /// <summary>
        /// The first element, or null when there is none.
        /// </summary>
        public T First
        {
            get { return At(0); }
        }

        /// <summary>
        /// The last element, or null when there is none.
        /// </summary>
        public T Last
        {
            get { return At(-1); }
        }

        public bool Exists
        {
            get { return First != null; }
        }

        /// <summary>
        /// Creates an element of this name after the parent's other children.
        /// </summary>
        public T Append()
        {
            XmlDocument doc = _parent as XmlDocument ?? _parent.OwnerDocument;
            return new T { Node = _parent.AppendChild(doc.CreateElement(_name)) };
        }
    }

    /// <summary>
    /// An attribute of an element, read and written as V.
    /// </summary>
    public class Attribute<V>
    {
        private readonly XmlElement _element;
        private readonly string _name;

        public Attribute(XmlElement element, string name)
        {
            _element = element;
            _name = name;
        }

        public V Value
        {
            get { return TypeBase.FromText<V>(_element.GetAttribute(_name)); }
            set { _element.SetAttribute(_name, TypeBase.ToText(value)); }
        }
    }

    /// <summary>
    /// An element of simple content, read and written as V.
    /// </summary>
    public class Element<V> : TypeBase
    {
        public V Value
        {
            get { return FromText<V>(Node.InnerText); }
            set { Node.InnerText = ToText(value); }
        }
    }

    /// <summary>
    /// A whole XML document; T is the binding class of the document.
    /// </summary>
    public class Document<T> : TypeBase where T : Document<T>, new()
    {
        public static T LoadFromFile(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);
            return new T { Node = doc };
        }

        public static T CreateDocument()
        {
            return new T { Node = new XmlDocument() };
        }

        /// <summary>
        /// Writes the document with an XML declaration, indented when prettyPrint is set, with
        /// lineEnd between lines.
        /// </summary>
        public void SaveToFile(string file, bool prettyPrint, string lineEnd)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = prettyPrint;
            settings.NewLineChars = lineEnd;
            using (XmlWriter writer = XmlWriter.Create(file, settings))
                Node.WriteTo(writer);
        }
    }
}
