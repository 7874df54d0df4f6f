/*
 * The start: runs one profile of an engineer file and writes the report, or validates a profile
 * file for its author.
 *   Configurator.exe <engineer file> <profile ID or name> [report file]
 *   Configurator.exe -validate <profile file>
 */
using System;
using System.IO;
using System.Xml;

namespace Configurator
{
    public static class Program
    {
        /// <summary>
        /// Gives 0 when the report is written or the profile is valid, else 1.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "-validate")
            {
                XmlNode profile = ConfiguratorBase.LoadWorkingProfile(args[1]);
                if (profile == null)
                    return 1;
                Console.WriteLine(string.Format("{0}: {1} items", args[1], ConfiguratorBase.NodeCountItems(profile)));
                return 0;
            }

            ConfiguratorSettings settings = new ConfiguratorSettings(args[0]);
            // A report file given here wins over the site's PathReport.
            if (args.Length > 2)
                settings.Site.ReportPath = Path.GetFullPath(args[2]);
            ConfiguratorBase.LoadEngineerInfo(engineer.engineer2.LoadFromFile(args[0]), settings);

            XmlDocument engDoc = ConfiguratorBase.LoadXmlFile(args[0]);
            XmlNode node = ConfiguratorBase.GetProfileById(engDoc, args[1])
                           ?? ConfiguratorBase.GetProfileByName(engDoc, args[1]);
            if (node == null)
            {
                Console.WriteLine(string.Format("No profile with the ID or name {0} in {1}.", args[1], args[0]));
                return 1;
            }
            node = ConfiguratorBase.LoadWorkingProfile(node, settings);
            if (node == null)
                return 1;
            ConfiguratorBase.LoadProfileInfo(node, settings);

            Results results = new Results();
            foreach (XmlNode item in ConfiguratorBase.GetProfileItems(node))
            {
                TestParameters test = new TestParameters { XNode = item };
                if (ConfiguratorBase.ConditionsAreGood(test))
                    results.AnalysisList.Add(ConfiguratorBase.SignaturesAreGood(test));
            }
            foreach (XmlNode stat in ConfiguratorBase.GetStatItems(node))
                results.AnalysisList.Add(ConfiguratorBase.CollectStats(new TestParameters { XNode = stat }));

            string reportFile = settings.BuildWithPath(settings.Site.ReportPath);
            ConfiguratorBase.ReportObjects reporting = ConfiguratorBase.SetupReporting(reportFile);
            ConfiguratorBase.ReportBasicInfo(reporting, settings);
            ConfiguratorBase.ReportResults(reporting, results);
            ConfiguratorBase.ReportClose(reporting, reportFile);
            Console.WriteLine(reportFile);
            return 0;
        }
    }
}
