/*
 * Reads engineer and profile settings into a ConfiguratorSettings object, picks the profile to
 * run, evaluates its items and statistics, and writes an XML report. A profile is either inline in
 * the engineer file or in an external file, which is first validated against a schema embedded in
 * the assembly. Each Item holds Condition and Signature elements, and each of those holds a list
 * of tests. A Condition or Signature passes only when all of its tests pass, and the item passes
 * when any one of them passes. Tests are dispatched through TestType. Reporting runs
 * SetupReporting, ReportBasicInfo, ReportResults and ReportClose in that order, and all four share
 * one ReportObjects value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Windows.Forms;
using Altova.Types;

using Configurator;
using Security;
using WindowsInfo;

namespace Configurator
{
    /// <summary>
    /// All members are static, and the only shared state is the validation flag used by
    /// ValidateWithEmbeddedXsd and ValidationEventHandler.
    /// </summary>
    public class ConfiguratorBase
    {
        // Used to store the flag values after validating.

        /*
        //   Value  Description
        //   0      XSD Validation Passes
        //	 1		XSD Validation Warnings Occur
        //	 2		XSD Validation Errors Occur
        */

        private static int _flagValidate;
   
        /// <summary>
        /// Counts all of the configuration items in the XML profile.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static int NodeCountItems(XmlNode node)
        {
            // The count covers every Item in the owning document, because NodeCount searches from
            // the document root.
            return NodeCount(node, "Item");
        }

        /// <summary>
        /// Counts instances of a given node name in a profile.
        /// </summary>
        /// <param name="node">The profile node to base the count on. </param>
        /// <param name="nodeName">The name of the node to count.</param>
        /// <returns></returns>
        public static int NodeCount(XmlNode node,string nodeName)
        {
            // A null node gives 0 instead of throwing.
            if(node != null)
            {
                // The leading // makes SelectNodes search from the document root, so the count
                // covers every element with that name anywhere in the node's document, not only
                // the descendants of node.
                XmlNodeList nl=node.SelectNodes(string.Format("//{0}",nodeName));
                if(nl != null)
                    return nl.Count;
            }
            return 0;
        }

        /// <summary>
        /// Loads the information about the profile from the 
        /// working profile XML into the settings.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="settings"></param>
        public static void LoadProfileInfo(XmlNode node, ConfiguratorSettings settings)
        {
            // Only the elements that are present overwrite settings, so a missing Version,
            // Description, documentation or Maintainer child leaves the earlier value in place.
            if (node != null)
            {
                XmlNode xnVersion = node.SelectSingleNode("Version");
                XmlNode xnDescription = node.SelectSingleNode("Description");
                
                XmlNode xnDoc = node.SelectSingleNode("documentation");

                // Grab Maintainer information.
                XmlNode xnMaint = node.SelectSingleNode("Maintainer");

                // When the node has attributes, type, name and ID must all be present: the indexer
                // returns null for a missing attribute, and reading Value on null throws.
                if (node.Attributes != null)
                {
                    settings.Profile.Type = node.Attributes["type"].Value;
                    settings.Profile.Name = node.Attributes["name"].Value;
                    settings.Profile.Id = node.Attributes["ID"].Value;
                }
                if (xnDescription != null)
                    settings.Profile.Description = xnDescription.InnerText;

                if (xnVersion != null)
                    settings.Profile.Version = xnVersion.InnerText;



                if (xnDoc != null)
                {
                    settings.Profile.Doc = xnDoc.InnerText;
                    // Once documentation has any attributes, both type and description are
                    // required, for the same reason as the profile attributes above.
                    if (xnDoc.Attributes != null)
                    {
                        settings.Profile.DocType = xnDoc.Attributes["type"].Value;
                        settings.Profile.DocDescription = xnDoc.Attributes["description"].Value;
                    }
                }


                
                // build the out tag file from the Maintainer object.
                if (xnMaint != null)
                {
                    // Each Maintainer child is optional and is copied only when found.
                    XmlNode xnTemp = xnMaint.SelectSingleNode("name");
                    if (xnTemp != null)
                        settings.Maintainer.Name = xnTemp.InnerText;
                    xnTemp = xnMaint.SelectSingleNode("email");
                    if (xnTemp != null)
                        settings.Maintainer.Email = xnTemp.InnerText;
                    xnTemp = xnMaint.SelectSingleNode("department");
                    if (xnTemp != null)
                        settings.Maintainer.Department = xnTemp.InnerText;
                }

            }
        }

        /// <summary>
        /// Determines if this XML has a profile.
        /// </summary>
        /// <param name="node">Nodes to evaluate</param>
        /// <param name="profileType">Name of profile to look for.</param>
        /// <returns></returns>
        public static bool HasProfileOfType(XmlNode node, string profileType)
        {
            // The absolute path matches only Profile elements that are direct children of a
            // ProfileSet root element in the node's document, whichever node is passed in.
            if (node != null && node.SelectSingleNode(string.Format("/ProfileSet/Profile[@type={0}]", XPathLiteral(profileType))) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Loads the user information (configurator.xml) into the settings.
        /// </summary>
        /// <param name="engDoc"></param>
        /// <param name="settings"></param>
        public static ConfiguratorSettings LoadEngineerInfo(engineer.engineer2 engDoc, ConfiguratorSettings settings)
        {
            // Only the first Engineer element is used, and when there is none the settings come
            // back unchanged. The name, userid, department, email, ProfileMaintainer and license
            // fields are all read through First and are treated as required, whereas sqlconnect
            // and site are read only when they exist.
            engineer.EngineerType eng = engDoc.Engineer3.First;
            if (eng == null)
                return settings;
            settings.Engineer.Name = eng.name.First.Value;
            settings.Engineer.UserId = eng.userid.First.Value;
            settings.Engineer.Department = eng.department.First.Value;
            settings.Engineer.Email = eng.email.First.Value;
            settings.Engineer.IsProfileMaintainer = eng.ProfileMaintainer.First.Value;
            settings.License.Tag = eng.license.First.tag.First.Value;
            settings.License.Location = eng.license.First.location.First.Value;
            settings.License.Fingerprint = eng.license.First.fingerprint.First.Value;
            settings.License.Key= eng.license.First.key.First.Value;
            settings.License.Activation = eng.license.First.activation.First.Value;

            if (eng.sqlconnect.Exists)
            {
                engineer.sqlconnectType sql = eng.sqlconnect.First;
                settings.Database.Host = sql.host.First.Value;
                settings.Database.Port = sql.port.First.Value;
                settings.Database.Catalog = sql.database.First.Value;
                // Credentials are decrypted only when non-empty, so an empty username or password
                // leaves the value already in settings unchanged.
                if (!string.IsNullOrEmpty(sql.username.First.Value))
                    settings.Database.User = Encryption.Decrypt(sql.username.First.Value);
                if (!string.IsNullOrEmpty(sql.password.First.Value))
                    settings.Database.Password = Encryption.Decrypt(sql.password.First.Value);

            }

            if (eng.site.Exists)
            {
                engineer.siteType s = eng.site.First;
                settings.Site.Name = s.name.First.Value;
                settings.Site.Id = s.siteid.First.Value;
                settings.Site.Seats = s.seats.First.Value;
                // A report path already set in settings takes precedence over the site's
                // PathReport.
                if (string.IsNullOrEmpty(settings.Site.ReportPath))
                    settings.Site.ReportPath = s.PathReport.First.Value;
            }

            return settings;
        }

        /// <summary>
        /// Validates a give configurator profile againnst the embedded XML.
        /// </summary>
        /// <param name="fileToValidate"></param>
        /// <param name="embeddedResource"></param>
        /// <returns></returns>
        public static bool ValidateWithEmbeddedXsd(string fileToValidate, string embeddedResource)
        {
            try
            {
                // The flag is reset here because it is static and the handler only ever raises it.
                // Any warning (1) or error (2) reported during doc.Validate makes this call return
                // false. A warning after an error lowers 2 to 1, which still fails.
                _flagValidate = 0;
                XmlReaderSettings settings = new XmlReaderSettings();

                settings.ValidationType = ValidationType.Schema;

                // Inline schemas and schemaLocation hints are processed, and warnings are
                // reported, so they reach the handler as well as errors.
                settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                
                // The schema comes from a manifest resource of this assembly, for example
                // "Configurator.ConfiguratorProfile.xsd" as passed by LoadWorkingProfile.
                using (TextReader tr = new StreamReader(Assembly.GetExecutingAssembly().
                    GetManifestResourceStream(embeddedResource)))
                {
                    ValidationEventHandler veh = new ValidationEventHandler(ValidationEventHandler);

                    XmlSchema schema = System.Xml.Schema.XmlSchema.Read(tr, veh);

                    settings.Schemas.Add(schema);

                    if (File.Exists(fileToValidate))
                    {
                        // No handler is attached to these reader settings, so a schema violation
                        // met while loading throws XmlSchemaValidationException, which is caught
                        // below. doc.Validate then checks the loaded tree again and reports
                        // through veh instead of throwing.
                        XmlReader xr = XmlReader.Create(fileToValidate, settings);

                        XmlDocument doc = new XmlDocument();
                        using (xr)
                            doc.Load(xr);

                        doc.Validate(veh);
                        if (_flagValidate != 0)
                            return false;
                        return true;
                    }
                    // A missing profile file is reported in a message box and gives false without
                    // throwing.
                    MessageBox.Show("The XML Profile file: " + fileToValidate 
                        + "\n does not exist.  Confirm the file exists in the path stated by configurator.xml.");
                    return false;
                }

            }
            catch (XmlSchemaValidationException e)
            {
                // Only schema validation exceptions are caught here; any other failure, such as
                // malformed XML, propagates to the caller.
                MessageBox.Show(
                    string.Format("The file failed to validate as a Configurator Profile.  Error: {0}", e.Message),"Validation Error");
                return false;
            }
        }

        /// <summary>
        /// Utility function to determine if a validation of the profile. Step '0' 
        /// Argument set.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Argument sent for evaluation.</param>
        private static void ValidationEventHandler(object sender,
                                      ValidationEventArgs e)
        {
            // Every event shows a modal message box and writes to the console before setting the
            // flag, so validation waits for the user on each warning and error. Any severity other
            // than Error or Warning throws.
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    MessageBox.Show(string.Format("Error: {0}", e.Message), 
                        "ErrorMsg");
                    Console.WriteLine("Error: {0}", e.Message);
                    _flagValidate = 2;
                    break;

                case XmlSeverityType.Warning :
                    MessageBox.Show(string.Format("Error: {0}", e.Message),
                                "ErrorMsg");
                    Console.WriteLine("Warning {0}", e.Message);
                    _flagValidate = 1;
                    break;
                default :
                    throw (new Exception("Unexpected Case"));
            }
 
        }

        /// <summary>
        /// Given a configurator profile return an XmlDocument.
        /// </summary>
        /// <param name="filename">The configurator profile to be read</param>
        /// <returns>Valid XmlDocument, otherwise null.</returns>
        public static XmlDocument LoadXmlFile(string filename)
        {
            XmlDocument xd = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            xd.XmlResolver = null;
            xd.Load(filename);
            return xd;
        }

        /// <summary>
        /// Quotes a value as an XPath string literal, so that an apostrophe in it stays text.
        /// </summary>
        /// <param name="value">The value to quote.</param>
        /// <returns>An XPath expression whose value is the given string.</returns>
        private static string XPathLiteral(string value)
        {
            return string.Format("concat('{0}', '')", value.Replace("'", "', \"'\", '"));
        }

        public static XmlNode GetProfileById(XmlNode node, string id)
        {
            // Searches the whole owning document and returns the first Profile, in document order,
            // whose ID attribute equals id, or null when none matches.
            return node.SelectSingleNode(
                string.Format("//Profile[@ID={0}]", XPathLiteral(id)));
        }
        public static XmlNode GetProfileByName(XmlNode node, string name)
        {
            // Same whole-document search as GetProfileById, matching on the name attribute
            // instead.
            return node.SelectSingleNode(
                string.Format("//Profile[@name={0}]", XPathLiteral(name)));
        }

        /// <summary>
        /// Given a profile XmlNode and a type, give a list of the profiles.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="profileType"></param>
        /// <returns></returns>
        public static XmlNodeList ProfilesOfType(XmlNode node, string profileType)
        {
            // Whole-document search; when no profile has that type the list is empty.
            return node.SelectNodes(string.Format("//Profile[@type={0}]", XPathLiteral(profileType)));
        }

        /// <summary>
        /// Find the profile in the XML that is the profile to be processed.
        /// </summary>
        /// <param name="node">Nodes to search.</param>
        /// <returns></returns>
        public static XmlNode LoadWorkingProfile(XmlNode node,
                            ConfiguratorSettings settings)
        {
            // A node with child nodes is an inline profile and is returned as it is. Otherwise a
            // file attribute names an external profile, whose path is resolved through
            // settings.BuildWithPath, validated against the embedded schema and then loaded again
            // without a resolver. The result is null when there is no file attribute, validation
            // fails or no profile matches.
            XmlNode nd = null;
            // The profile exists in the engineer.xml
            if (node.HasChildNodes)
                return node;

            // The profile is a external one, load it into memory
            if (node.Attributes != null && node.Attributes["file"] != null)
            {
                // Load it and validate.
                string file = settings.BuildWithPath(node.Attributes["file"].Value);
                if (ValidateWithEmbeddedXsd(file, 
                        "Configurator.ConfiguratorProfile.xsd"))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(file);
                    // The ID attribute is tried first and name only when no profile has that ID,
                    // so a referencing node with a file attribute must carry both ID and name.
                    XmlElement xe = xDoc.DocumentElement; 
                    
                    // Target yourself to the profile we're working on.
                    if(xe != null)
                        nd = GetProfileById(xe,node.Attributes["ID"].Value) 
                                ?? GetProfileByName(xe,node.Attributes["name"].Value);
                }
            }

            return nd;
        }

        /// <summary>
        /// Used by Profile Author's to validate a profile.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static XmlNode LoadWorkingProfile(string filename)
        {
            // Unlike the overload above, no ID or name is given: the first Profile in document
            // order is returned, or null when validation fails.
            XmlNode nd = null;
            // The profile is a external one, load it into memory
            // Load it and validate.
            if (ValidateWithEmbeddedXsd(filename,
                    "Configurator.ConfiguratorProfile.xsd"))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(filename);
                XmlElement xe = xDoc.DocumentElement;

                // Target yourself to the profile we're working on.
                if (xe != null)
                    nd = xe.SelectSingleNode("//Profile");
            }
            return nd;
        }
        /// <summary>
        /// Find the Configuration element in the passed XmlNode hierarchy
        /// and return it to the caller.
        /// </summary>
        /// <param name="node"></param>
        /// <returns>Configuration XmlNode</returns>
        public static XmlNode GetConfiguration(XmlNode node)
        {
            // A relative path, so only a direct Configuration child of node matches.
            return node.SelectSingleNode("Configuration");
        }

        /// <summary>
        /// Extract the section of the report specific to statistics.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static XmlNode GetStatistics(XmlNode node)
        {
            // A relative path, so only a direct statistics child of node matches.
            return node.SelectSingleNode("statistics");
        }

        public static XmlNodeList GetStatItems(XmlNode node)
        {
            // Unlike GetStatistics, the // path searches the whole document, so every statitem in
            // it is returned even when node is a statistics element.
            return node.SelectNodes("//statitem");
        }

        /// <summary>
        /// Get all of the Items under the Configuration element.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static XmlNodeList GetProfileItems(XmlNode node)
        {
            // Whole-document search, so Items outside this node's Configuration are included too.
            return node.SelectNodes("//Item");
        }

        /// <summary>
        /// Filter the profile items by their Status.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="severity"></param>
        /// <returns></returns>
        public static XmlNodeList GetItemsBySeverity(XmlNode node, string severity)
        {
            // The status values seen elsewhere in this class are "required", "recommended" and
            // "knownIssue"; the search covers the whole document.
            return node.SelectNodes(String.Format("//Item[@status='{0}']", severity));
        }
 
        /// <summary>
        /// Evaluates the conditions portion for a given profile item.
        /// </summary>
        /// <param name="test"></param>
        public static bool ConditionsAreGood(TestParameters test)
        {
            // A missing or empty Condition list makes the item eligible. Example: if condition A
            // fails and B passes, flag goes from false to true, and a third condition C is never
            // evaluated because || short-circuits.
            bool flag = false;
            // Condition is optional
            XmlNodeList nl  = test.XNode.SelectNodes("Condition");

            // See if the #Items > 0
            if (nl == null || nl.Count == 0)
                return true;

            // The first condition that passes makes the item eligible;
            // the remaining conditions are not evaluated.
           
            foreach (XmlNode nd in nl)
                flag = flag || ValidateTests(test, nd);

            return flag;
        }

        /// <summary>
        /// Tests all of the signatures for a give node.
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public static List<ProcessResult> SignaturesAreGood(TestParameters test)
        {
            // When signature not defined then pass it.
            bool flag = false;
            

            // The results list starts with the base result for this item, and an item with no
            // Signature elements passes. Otherwise Signatures are evaluated through ValidateTests
            // until one passes, and the overall outcome is written to IsGood of the first entry of
            // test.Results before that list is returned.
            test.Results = new List<ProcessResult> {BuildResultBase(test)};
            
            XmlNodeList nl = test.XNode.SelectNodes("Signature");

            // See if the #Items > 0
            if (nl == null || nl.Count == 0)
            {
              flag = true;
            }
            else
            {
                foreach (XmlNode nd in nl)
                    flag = flag || ValidateTests(test, nd);
            }

            test.Results[0].IsGood = flag;
            return test.Results;
        }

        /// <summary>
        /// Evaluate the test nodes.
        /// </summary>
        /// <param name="test"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private static bool ValidateTests(TestParameters test, XmlNode node)
        {
            // Within one Condition or Signature, every test must pass: flag starts true and is
            // ANDed with each test's result after negation, so a node with no test children
            // passes. PrepareTest merges each test node into test before dispatch, so a test that
            // omits check, data or value keeps the previous test's setting.
            test.Results = new List<ProcessResult> {BuildResultBase(test)};
            XmlNodeList nl = node.SelectNodes("test");
            bool flag = true;

            if (nl != null)
            {
                foreach (XmlNode t in nl)
                {
                    test = PrepareTest(test, t);
                    // When the cast yields null, the test is marked failed instead of being run.
                    TestType tt = (TestType)test.Type;
                    if (tt == null)
                    {
                        test.Results[0].IsGood = false;
                    }
                    else
                    {
                        // invoke method delegate function
                        test = tt.TestAction(test);
                    }
                    // Later tests still run after one has failed; && only skips the negate check,
                    // and once flag is false it cannot turn true again.
                    flag = flag && ProcessTestNegate(test.Results[0].IsGood, t);
                }
            }

            return flag;
        }

        /// <summary>
        /// Inverts the test result when the test node is marked as negated.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="node"></param>
        private static bool  ProcessTestNegate(bool result, XmlNode node)
        {
            // Only a negate attribute inverts the result. Its value goes through
            // Convert.ToBoolean, so "true" or "False" in any case is accepted, while values such
            // as "1" or "yes" throw FormatException.
            if (node.Attributes != null && (node.Attributes["negate"] != null 
                                            && Convert.ToBoolean(node.Attributes["negate"].Value)))
                result = !result;
            return result;
        }

        /// <summary>
        /// Collect information from the profile to know what to test.
        /// </summary>
        /// <param name="testnode"></param>
        /// <returns></returns>
        private static TestParameters PrepareTest(TestParameters test, XmlNode testnode)
        {
            // Each of type, check, data and value is copied only when its child element exists.
            // type must be an integer string, or Convert.ToInt32 throws FormatException. A null
            // testnode returns test unchanged.
            if (testnode != null)
            {
                XmlNode xType = testnode.SelectSingleNode("type");
                XmlNode xCheck = testnode.SelectSingleNode("check");
                XmlNode xData = testnode.SelectSingleNode("data");
                XmlNode xValue = testnode.SelectSingleNode("value");

                if (xType != null)
                    test.Type = Convert.ToInt32(xType.InnerText);

                if (xCheck != null)
                    test.Check = xCheck.InnerText;

                if (xData != null)
                    test.Data = xData.InnerText;
                if (xValue != null)
                    test.Value = xValue.InnerText;
            }
            return test;
        }

        /// <summary>
        /// Perform the actual test to get the value of the statistics.
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public static List<ProcessResult> CollectStats(TestParameters test)
        {
            // The statitem's statvalue child supplies the test settings, and the StatAction of its
            // TestType fills the results. statvalue and Name are required children here.
            test.Results = new List<ProcessResult> {BuildResultBase(test)};
            XmlNode xTest = test.XNode.SelectSingleNode("statvalue");
            XmlNode xName = test.XNode.SelectSingleNode("Name");
            test = PrepareTest(test, xTest);
            test = ((TestType)test.Type).StatAction(test);

            // The ID attribute overrides whatever Id the action left in the first result.
            if ( test.XNode.Attributes != null)
                test.Results[0].Id = test.XNode.Attributes["ID"].Value;

            if (test.Results[0] != null)
            {
                test.Results[0].Type = "statitem";
                // A single result is named from the item and its value: Name "Disk" with Value 42
                // gives "Disk == 42". With several results, the first keeps its own name unless it
                // is empty, and ReportResults later writes it as a manifest header.
                if (test.Results.Count == 1)
                    test.Results[0].Name = string.Format("{0} == {1}", xName.InnerText, test.Results[0].Value);
                else
                {
                    if (string.IsNullOrEmpty(test.Results[0].Name))
                        test.Results[0].Name = xName.InnerText;
                }
            }
            
            return test.Results;
        }

        /// <summary>
        /// The node's element name picks the wrapper. A statitem takes TestId from its first
        /// statvalue type, and its Type is left for CollectStats to set. Any other node is treated
        /// as an Item: TestId comes from the last test of its last Signature, and Type comes from
        /// its status attribute. The name falls back to "Unnamed Item." when the Name element is
        /// empty, and TestName is looked up from TestId.
        /// </summary>
        private static ProcessResult BuildResultBase(TestParameters test)
        {
            ProcessResult pr = new ProcessResult();
            pr.Name = "Unnamed Item.";

             
            if (test.XNode.Name == "statitem")
            {
                ConfiguratorProfile.statitemType stat =
                    new ConfiguratorProfile.statitemType(test.XNode);
                pr.TestId = stat.statvalue.First.type2.First.Value;
                pr.Id = stat.ID.Value;

                if (stat.Name.First.Value != String.Empty)
                    pr.Name = stat.Name.First.Value;
            }
            else
            {
                ConfiguratorProfile.ItemType item =
                    new ConfiguratorProfile.ItemType(test.XNode);
                pr.TestId = item.Signature.Last.test2.Last.type2.Last.Value;
                pr.Id = item.id.Value;
                pr.Type = item.status.Value;

                if (item.Name.First.Value != string.Empty)
                    pr.Name = item.Name.First.Value;
            }

            pr.TestName = TestType.GetName(pr.TestId);
            pr.Node = test.XNode;

            return pr;
        }

        /// <summary>
        /// Create an initial report for output and return to client.
        /// </summary>
        /// <param name="reportFile"></param>
        /// <returns></returns>
        public static ReportObjects SetupReporting(string reportFile)
        {
            // An existing report file is loaded, and a new Report is appended under its ReportSet,
            // which is created if absent, so successive runs accumulate in one file. Otherwise a
            // new document is built with one ReportSet and one Report. Nothing is written to disk
            // until ReportClose.
            ReportObjects o = new ReportObjects();

            if (File.Exists(reportFile))
            {
                o.Doc = ConfiguratorReporting.ConfiguratorReporting2.LoadFromFile(reportFile);
                if (!o.Doc.ReportSet.Exists)
                    o.Root = o.Doc.ReportSet.Append();
                else
                    o.Root = o.Doc.ReportSet.First;
                o.Report = o.Root.Report.Append();
            }
            else
            {

                o.Doc = ConfiguratorReporting.ConfiguratorReporting2.CreateDocument();
                o.Root = o.Doc.ReportSet.Append();
                o.Report = o.Root.Report.Append();
            }
            return o;
        }

        public static void ReportBasicInfo(ReportObjects reporting, ConfiguratorSettings settings)
        {
            // Writes into the Report appended by SetupReporting, so that call must come first; the
            // timestamp is the current time when this runs.
            reporting.Report.tstamp.Value = Altova.Types.DateTime.Now;

            ConfiguratorReporting.ProfileType prof = reporting.Report.Profile.Append();
            prof.Name.Append().Value = settings.Profile.Name;
            prof.ID.Append().Value = settings.Profile.Id;
            prof.Type2.Append().Value = settings.Profile.Type;
            prof.Version.Append().Value = settings.Profile.Version;
            prof.Description.Append().Value = settings.Profile.Description;

            ConfiguratorReporting.siteType site = reporting.Report.site.Append();
            site.name.Append().Value = settings.Site.Name;
            site.siteid.Append().Value = settings.Site.Id;
            site.seats.Append().Value = settings.Site.Seats;
            site.machine.Append().Value = settings.Site.MachineName;

            ConfiguratorReporting.EngineerType eng = reporting.Report.Engineer.Append();
            eng.name.Append().Value = settings.Engineer.Name;
            eng.userid.Append().Value = settings.Engineer.UserId;
            eng.department.Append().Value = settings.Engineer.Department;
            eng.email.Append().Value = settings.Engineer.Email;
        }

        /// <summary>
        /// The two overloads differ only in where the item is appended: directly under ReportItems,
        /// or under a manifest.
        /// </summary>
        private static void BuildReportItem(ConfiguratorReporting.ReportItemsType items, ProcessResult pr)
        {
            ProcessReportItem(items.item.Append(), pr);
        }

        private static void BuildReportItem(ConfiguratorReporting.manifestType manifest, ProcessResult pr)
        {
            ProcessReportItem(manifest.item.Append(), pr);
        }

        private static void ProcessReportItem(ConfiguratorReporting.itemType item, ProcessResult pr)
            {
            // An unrecognised status becomes null through AbbreviateStatus.
            item.status.Value = AbbreviateStatus(pr.Type);
            item.id.Value = pr.Id;
            item.name.Value = pr.Name;
            item.result.Value = pr.IsGood;
        }

        private static string AbbreviateStatus(string type)
        {
            // Maps "required" to "req", "recommended" to "rec", "knownIssue" to "iss", "statitem"
            // to "stat" and "file" to itself; any other string, including null, falls through and
            // gives null.
            switch (type)
            {
                case "required":
                    return "req";
                case "recommended":
                    return "rec";
                case "knownIssue":
                    return "iss";
                case "statitem":
                    return "stat";
                case "file":
                    return "file";

            }
            return null;
        }

        public static void ReportResults(ReportObjects reporting, Results results)
        {
            // All analysis lists go under one new ReportItems element. A list of more than one
            // result becomes a manifest headed by its first result, with the rest as items: three
            // results give a manifest built from element 0 that holds items 1 and 2. A
            // single-result list becomes a plain item. Every list must hold at least one result,
            // since p[0] is always read.
            ConfiguratorReporting.ReportItemsType items = reporting.Report.ReportItems.Append();
            
            foreach (List<ProcessResult> p in results.AnalysisList)
            {
                if (p.Count > 1)
                {
                    ConfiguratorReporting.manifestType manifest = items.manifest.Append();
                    manifest.status.Value = AbbreviateStatus(p[0].Type);
                    manifest.id.Value = p[0].Id;
                    manifest.name.Value = p[0].Name;
                    manifest.result.Value = p[0].IsGood;
                    for (int i = 1; i < p.Count; i++)
                        BuildReportItem(manifest, p[i]);
                }
                else
                    BuildReportItem(items,p[0]);
            }
        }

        public static void ReportClose(ReportObjects reporting, string reportFile)
        {
            // Saves the whole document, including any earlier reports loaded by SetupReporting, to
            // reportFile.
            reporting.Doc.SaveToFile(reportFile, true, "\n");
        }

        /// <summary>
        /// Used to put the OS name as the Item.Name attribute.
        /// </summary>
        /// <returns></returns>
        public static string OsName()
        {
            return WinVersion.Discover().FullName();
        }

        /// <summary>
        /// Default Site name is the machine name for report.
        /// </summary>
        /// <returns></returns>
        public static string MachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Pairs a name and an ID with the XML node they refer to; ToString returns Name, so any
        /// text display of the object shows the name.
        /// </summary>
        public class Item
        {
            public string Name;
            public string ID;
            public XmlNode Value;

            public Item(string name, string id, XmlNode value)
            {
                Name = name;
                ID = id;
                Value = value;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Store the pointers to reporting business here.
        /// </summary>
        public struct ReportObjects
        {
            /// <summary>
            /// Report is the entry that ReportBasicInfo and ReportResults write into, Doc is the
            /// whole document that ReportClose saves, and Root is the ReportSet holding Report.
            /// </summary>
            public ConfiguratorReporting.ReportType Report;
            public ConfiguratorReporting.ConfiguratorReporting2 Doc;
            public ConfiguratorReporting.ReportSetType Root;
        }
    }

}
