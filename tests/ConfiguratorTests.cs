/*
 * Tests of ConfiguratorBase's jobs and of the start, on the example files and small profiles.
 * They run one at a time, since validation keeps a static flag and shows message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Configurator.Tests
{
    /// <summary>
    /// Nothing here deletes the temp folders or the registry value; each test makes its own copies,
    /// so leftovers do not affect later runs.
    /// </summary>
    public class ConfiguratorTests
    {
        /// <summary>
        /// Under HKEY_CURRENT_USER, so tests can write it without elevation; Registry.SetValue
        /// creates the key when it is missing.
        /// </summary>
        private const string RegistryKey = @"HKEY_CURRENT_USER\Software\ConfiguratorTests";
        /// <summary>
        /// The program's own assembly serves as a file known to exist and to carry a FileVersion,
        /// which the cases below expect to be 1.0.0.0.
        /// </summary>
        private static readonly string Exe = typeof(ConfiguratorBase).Assembly.Location;

        /// <summary>
        /// A new folder holding copies of example/configurator.xml and example/profile.xml.
        /// </summary>
        private static string CopyExample()
        {
            // A random folder under temp gives each test its own copies, so a report.xml written
            // by one test does not leak into another.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Copies every file of the example folder beside the test binaries, so those files
            // must be deployed to the output folder.
            foreach (string f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
            return dir;
        }

        /// <summary>
        /// Runs call while a timer closes every message box it shows, and gives their captions.
        /// </summary>
        private static List<string> CloseMessageBoxes(Action call)
        {
            List<string> captions = new List<string>();
            // A Windows Forms timer ticks on the thread's message loop, which a modal box keeps
            // pumping, so the ticks run while call is still blocked inside it.
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied to a list first, because closing a form removes it
                    // from Application.OpenForms while the loop runs.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        captions.Add(f.Text);
                        f.Close();
                    }
                };
                timer.Start();
                call();
            }
            return captions;
        }

        private static XmlNode Node(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // Every EXE in the text becomes the assembly path, so a check can point at a file that
            // exists; the root element is returned.
            doc.LoadXml(xml.Replace("EXE", Exe));
            return doc.DocumentElement;
        }

        [Fact]
        public void EngineerFileIsReadIntoSettings()
        {
            string dir = CopyExample();
            string file = Path.Combine(dir, "configurator.xml");
            // Blanks that Base64 string in the copy; with it gone, the password asserted below
            // keeps the value set beforehand.
            File.WriteAllText(file, File.ReadAllText(file).Replace("CANFBiDDTmapfKX4I6GNIA==", ""));
            ConfiguratorSettings settings = new ConfiguratorSettings(file);
            settings.Database.Password = "kept";
            // Set before loading, to check that the engineer file's PathReport does not overwrite
            // a report path already chosen, as Program does for its third argument.
            settings.Site.ReportPath = "/reports/mine.xml";

            ConfiguratorBase.LoadEngineerInfo(engineer.engineer2.LoadFromFile(file), settings);

            Assert.Equal("ann", settings.Engineer.UserId);
            Assert.True(settings.Engineer.IsProfileMaintainer);
            Assert.Equal("KEY-1", settings.License.Key);
            Assert.Equal("sa", settings.Database.User);
            Assert.Equal("kept", settings.Database.Password);
            Assert.Equal("7", settings.Site.Id);
            Assert.Equal("/reports/mine.xml", settings.Site.ReportPath);
        }

        [Fact]
        public void ProfilesAreFoundByIdNameAndType()
        {
            XmlDocument doc = ConfiguratorBase.LoadXmlFile(Path.Combine(CopyExample(), "profile.xml"));

            // The same instance, since both lookups search one loaded document and P2 is named
            // Workstation.
            Assert.Same(ConfiguratorBase.GetProfileById(doc, "P2"), ConfiguratorBase.GetProfileByName(doc, "Workstation"));
            Assert.Equal(1, ConfiguratorBase.ProfilesOfType(doc, "workstation").Count);
            Assert.True(ConfiguratorBase.HasProfileOfType(doc, "workstation"));
            Assert.False(ConfiguratorBase.HasProfileOfType(doc, "quick"));
            Assert.Equal(3, ConfiguratorBase.NodeCountItems(doc));
            Assert.Single(ConfiguratorBase.GetItemsBySeverity(doc, "knownIssue").Cast<XmlNode>());

            ((XmlElement)ConfiguratorBase.GetProfileById(doc, "P2")).SetAttribute("name", "Ann's \"Workstation\"");
            Assert.Same(ConfiguratorBase.GetProfileById(doc, "P2"), ConfiguratorBase.GetProfileByName(doc, "Ann's \"Workstation\""));
        }

        [Fact]
        public void WorkingProfileIsInlineOrFromAFileBesideTheEngineerFile()
        {
            string file = Path.Combine(CopyExample(), "configurator.xml");
            ConfiguratorSettings settings = new ConfiguratorSettings(file);
            XmlDocument doc = ConfiguratorBase.LoadXmlFile(file);
            XmlNode inline = ConfiguratorBase.GetProfileById(doc, "P1");
            XmlElement external = (XmlElement)ConfiguratorBase.GetProfileById(doc, "P2");

            // An inline profile comes back as the very node given; P2 is a reference whose profile
            // is loaded from a file beside the engineer file.
            Assert.Same(inline, ConfiguratorBase.LoadWorkingProfile(inline, settings));
            Assert.Equal("2.1", ConfiguratorBase.LoadWorkingProfile(external, settings)["Version"].InnerText);
            // Changing the reference's ID does not change the result: the loaded profile keeps the
            // ID written in its own file.
            external.SetAttribute("ID", "none");
            Assert.Equal("P2", ConfiguratorBase.LoadWorkingProfile(external, settings).Attributes["ID"].Value);
        }

        [Fact]
        public void ProfileAuthorsValidationShowsWhyAProfileFails()
        {
            string file = Path.Combine(CopyExample(), "profile.xml");
            Assert.NotNull(ConfiguratorBase.LoadWorkingProfile(file));

            string invalidFile = Path.Combine(Path.GetDirectoryName(file), "invalid.xml");
            // Changing the status value required to urgent makes the copy fail validation, which
            // gives exactly one box captioned Validation Error and a null result.
            File.WriteAllText(invalidFile, File.ReadAllText(file).Replace("\"required\"", "\"urgent\""));
            XmlNode invalid = null;
            Assert.Equal(new[] { "Validation Error" },
                CloseMessageBoxes(() => invalid = ConfiguratorBase.LoadWorkingProfile(invalidFile)));
            Assert.Null(invalid);

            // A missing file also shows one box and gives null.
            Assert.Single(CloseMessageBoxes(() => invalid = ConfiguratorBase.LoadWorkingProfile(file + ".missing")));
            Assert.Null(invalid);
        }

        [Fact]
        public void ProfileInfoKeepsWhatAProfileLacks()
        {
            string file = Path.Combine(CopyExample(), "configurator.xml");
            ConfiguratorSettings settings = new ConfiguratorSettings(file);
            XmlDocument doc = ConfiguratorBase.LoadXmlFile(file);

            // P1 is read last, so the Id and Version asserted below are P1's; the second call must
            // not blank fields that the first call set and P1 does not give.
            ConfiguratorBase.LoadProfileInfo(ConfiguratorBase.LoadWorkingProfile(ConfiguratorBase.GetProfileById(doc, "P2"), settings), settings);
            ConfiguratorBase.LoadProfileInfo(ConfiguratorBase.GetProfileById(doc, "P1"), settings);

            Assert.Equal("P1", settings.Profile.Id);
            Assert.Equal("1.0", settings.Profile.Version);
            Assert.Equal("The runtime and the example settings.", settings.Profile.Description);
            Assert.Equal("Notes", settings.Profile.DocDescription);
            Assert.Equal("Bob Example", settings.Maintainer.Name);
        }

        /// <summary>
        /// In order: a matching FileVersion passes; a signature whose second test has no check
        /// fails; a failing signature followed by a passing one passes; negate turns a missing file
        /// into a pass; a registry value expected as on passes and one expected as off fails;
        /// unknown type 9 fails. The folder /none does not exist, so its search finds nothing.
        /// </summary>
        [Theory]
        [InlineData("<Signature><test><type>2</type><check>EXE</check><value>1.0.0.0</value></test></Signature>", true)]
        [InlineData("<Signature><test><type>2</type><check>EXE</check></test><test><type>2</type><value>9.9</value></test></Signature>", false)]
        [InlineData("<Signature><test><type>2</type><check>/none/*.dll</check></test></Signature><Signature><test><type>2</type><check>EXE</check></test></Signature>", true)]
        [InlineData("<Signature><test negate='true'><type>2</type><check>/none/*.dll</check></test></Signature>", true)]
        [InlineData("<Signature><test><type>1</type><check>" + RegistryKey + "</check><data>Proxy</data><value>on</value></test></Signature>", true)]
        [InlineData("<Signature><test><type>1</type><check>" + RegistryKey + "</check><data>Proxy</data><value>off</value></test></Signature>", false)]
        [InlineData("<Signature><test><type>9</type></test></Signature>", false)]
        public void ItemPassesWhenAllTestsOfOneSignaturePass(string signatures, bool good)
        {
            // Set again for every case, so the registry cases do not depend on an earlier test.
            Registry.SetValue(RegistryKey, "Proxy", "on");
            TestParameters test = new TestParameters { XNode = Node("<Item id='1' status='required'><Name>n</Name>" + signatures + "</Item>") };

            List<ProcessResult> results = ConfiguratorBase.SignaturesAreGood(test);

            // However many signatures an item has, it yields one result.
            Assert.Equal(good, Assert.Single(results).IsGood);
        }

        /// <summary>
        /// No Condition at all counts as good; a single failing one fails; one passing among
        /// several is enough.
        /// </summary>
        [Theory]
        [InlineData("", true)]
        [InlineData("<Condition><test><type>2</type><check>/none/x.dll</check></test></Condition>", false)]
        [InlineData("<Condition><test><type>2</type><check>/none/x.dll</check></test></Condition><Condition><test><type>2</type><check>EXE</check></test></Condition>", true)]
        public void ItemIsCheckedWhenAnyConditionPasses(string conditions, bool good)
        {
            TestParameters test = new TestParameters { XNode = Node("<Item id='1' status='required'><Name>n</Name>" + conditions + "<Signature><test><type>2</type></test></Signature></Item>") };

            Assert.Equal(good, ConfiguratorBase.ConditionsAreGood(test));
        }

        [Fact]
        public void StatisticsHoldARegistryValueOrAManifestOfFiles()
        {
            Registry.SetValue(RegistryKey, "Proxy", "on");
            // A registry statistic gives a single row whose name joins the value name and the
            // value read.
            XmlNode registry = Node("<statitem ID='S1'><Name>Proxy</Name><statvalue><type>1</type><check>" + RegistryKey + "</check><data>Proxy</data></statvalue></statitem>");
            // The ? wildcard in the extension matches the program file, so the manifest lists
            // exactly one file.
            XmlNode files = Node("<statitem ID='S2'><Name>Programs</Name><statvalue><type>2</type><check>" + Exe.Replace(".exe", ".ex?") + "</check></statvalue></statitem>");

            ProcessResult value = Assert.Single(ConfiguratorBase.CollectStats(new TestParameters { XNode = registry }));
            List<ProcessResult> manifest = ConfiguratorBase.CollectStats(new TestParameters { XNode = files });

            Assert.Equal("Proxy == on", value.Name);
            Assert.True(value.IsGood);
            // The first row is the statistic itself, holding the count 1 that FileStat wrote; the
            // file row follows with its FileVersion and the statistic's ID, S2.
            Assert.Equal(new[] { "Programs", "Configurator.exe" }, manifest.Select(r => r.Name));
            Assert.Equal(new[] { "statitem", "file" }, manifest.Select(r => r.Type));
            Assert.Equal(new[] { "1", "1.0.0.0" }, manifest.Select(r => r.Value));
            Assert.Equal("S2", manifest[1].Id);
        }

        [Fact]
        public void ReportIsWrittenAndLaterRunsAreAppended()
        {
            string file = Path.Combine(CopyExample(), "report.xml");
            // Settings built on the report path have nothing loaded into them, so the site fields
            // keep defaults such as the machine name.
            ConfiguratorSettings settings = new ConfiguratorSettings(file);
            Results results = new Results();
            results.AnalysisList.Add(new List<ProcessResult> { new ProcessResult { Type = "required", Id = "1", Name = "Item", IsGood = true } });
            results.AnalysisList.Add(new List<ProcessResult>
            {
                new ProcessResult { Type = "statitem", Id = "S", Name = "Files" },
                new ProcessResult { Type = "file", Id = "S", Name = "a.dll", IsGood = true }
            });

            // Two runs on one file: the second must append a second Report under the existing
            // ReportSet, not replace the file.
            for (int run = 0; run < 2; run++)
            {
                ConfiguratorBase.ReportObjects reporting = ConfiguratorBase.SetupReporting(file);
                ConfiguratorBase.ReportBasicInfo(reporting, settings);
                ConfiguratorBase.ReportResults(reporting, results);
                ConfiguratorBase.ReportClose(reporting, file);
            }

            XmlDocument report = ConfiguratorBase.LoadXmlFile(file);
            Assert.Equal(2, report.SelectNodes("/ReportSet/Report[@tstamp]").Count);
            Assert.Equal(Environment.MachineName, report.SelectSingleNode("//site/machine").InnerText);
            // Type required is written as status req, and the result as lowercase true.
            Assert.Equal("true", report.SelectSingleNode("//ReportItems/item[@status='req' and @id='1' and @name='Item']/@result").Value);
            // The manifest's own result is false because its ProcessResult never set IsGood; its
            // file row is nested inside it.
            Assert.Equal("false", report.SelectSingleNode("//manifest[@status='stat' and @name='Files']/@result").Value);
            Assert.Equal("true", report.SelectSingleNode("//manifest/item[@status='file' and @name='a.dll']/@result").Value);
        }

        [Fact]
        public void OsNameIsTheVersionString()
        {
            Assert.Equal(Environment.OSVersion.VersionString, ConfiguratorBase.OsName());
        }

        [Fact]
        public void ProgramRunsAProfileAndValidatesOne()
        {
            string dir = CopyExample();
            string file = Path.Combine(dir, "configurator.xml");

            // Found by name, then P2 by ID: the same profile twice, so two Reports are appended to
            // report.xml.
            Assert.Equal(0, Program.Main(new[] { file, "Workstation" }));
            Assert.Equal(0, Program.Main(new[] { file, "P2" }));
            // An unknown profile returns 1 before any report is written, and -validate writes
            // none, hence the count of two below.
            Assert.Equal(1, Program.Main(new[] { file, "none" }));
            Assert.Equal(0, Program.Main(new[] { "-validate", Path.Combine(dir, "profile.xml") }));

            XmlDocument report = ConfiguratorBase.LoadXmlFile(Path.Combine(dir, "report.xml"));
            Assert.Equal(2, report.SelectNodes("/ReportSet/Report").Count);
            XmlNode items = report.SelectSingleNode("/ReportSet/Report[2]/ReportItems");
            // The second run's rows in profile order: the three items with status codes req, rec
            // and iss, then both statistics as stat, S1 false and S2 true.
            Assert.Equal(new[] { "req 1 true", "rec 2 false", "iss 3 true", "stat S1 false", "stat S2 true" },
                items.ChildNodes.Cast<XmlElement>().Select(e => string.Format("{0} {1} {2}", e.GetAttribute("status"), e.GetAttribute("id"), e.GetAttribute("result"))));
            // Three file rows sit under the manifests, one for each file found.
            Assert.Equal(3, items.SelectNodes("manifest/item[@status='file']").Count);
        }
    }
}
