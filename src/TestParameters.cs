/*
 * The plain data that ConfiguratorBase passes to the test types and collects from them.
 */
using System.Collections.Generic;
using System.Xml;

namespace Configurator
{
    /// <summary>
    /// One test to run: the profile node it belongs to, the test type and its check, data and
    /// value, and the results the test type fills.
    /// </summary>
    public class TestParameters
    {
        public XmlNode XNode;
        public int Type;
        public string Check;
        public string Data;
        public string Value;
        public List<ProcessResult> Results;
    }

    /// <summary>
    /// The outcome of one item, statistic or file found by a statistic.
    /// </summary>
    public class ProcessResult
    {
        public string Name;
        public string Id;
        public int TestId;
        public string TestName;
        public XmlNode Node;
        public string Type;
        public bool IsGood;
        public string Value;
    }

    /// <summary>
    /// The result lists of one run, in the order they are reported.
    /// </summary>
    public class Results
    {
        public List<List<ProcessResult>> AnalysisList = new List<List<ProcessResult>>();
    }
}
