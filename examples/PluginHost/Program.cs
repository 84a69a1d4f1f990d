using System;
using System.IO;
using System.Xml;
using Microsoft.Xrm.Sdk;
using Stubs;
using TelriNia.Xrm.Common;
using TelriNia.Xrm.Common.SolutionCleanup;

namespace TelriNia.Examples.PluginHost
{
    /// <summary>
    /// Runs the two plug-ins as the CRM server would, on the in-memory organisation stand-in:
    /// POExtensionPlugin registered post-operation on RetrieveMultiple of its configuration
    /// entity, and SolutionComponentValidator on an operation, whose lookup passes through it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: PluginHost.exe LOOKUP-CONFIG.xml VALIDATOR-CONFIG.xml RECORDS.txt");
                return 2;
            }
            InMemoryOrganization organization = InMemoryOrganization.Create();
            // One record a line: entity;attribute=value;... where true and false are two-option values.
            foreach (string line in File.ReadAllLines(args[2]))
            {
                // Blank lines and lines whose very first character is # are skipped; a # after
                // leading spaces does not count.
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] parts = line.Split(';');
                Entity record = new Entity(parts[0].Trim());
                for (int i = 1; i < parts.Length; i++)
                {
                    // The split is at the first = only, so a value may hold = itself: "note=a=b"
                    // gives attribute note the value "a=b".
                    string[] pair = parts[i].Split(new[] { '=' }, 2);
                    bool flag;
                    // bool.TryParse ignores case and surrounding white space, so "True" and "
                    // false" become two-option values; any other value is kept as the untrimmed
                    // string.
                    record[pair[0].Trim()] = bool.TryParse(pair[1], out flag) ? (object)flag : pair[1];
                }
                organization.Create(record);
            }

            string lookupConfig = File.ReadAllText(args[0]);
            XmlDocument lookupXml = new XmlDocument();
            lookupXml.LoadXml(lookupConfig);
            // Only the root's EntityName child is read here, to choose the entity the step is
            // registered on; the plug-in still gets the whole text.
            string configEntity = lookupXml.DocumentElement["EntityName"].InnerText.Trim();

            Pipeline pipeline = new Pipeline(organization);
            pipeline.Trace = Console.Out;
            pipeline.RegisterRetrieveMultiple(configEntity, new POExtensionPlugin(lookupConfig, null));
            SolutionComponentValidator validator = new SolutionComponentValidator(File.ReadAllText(args[1]), null);
            try
            {
                // Stage 20 is pre-operation, and no input or output parameters are passed, so the
                // validator works only from its configuration and its queries.
                pipeline.Execute(validator, "Create", "solution", 20, new ParameterCollection(), new ParameterCollection());
                Console.WriteLine("Operation allowed.");
            }
            catch (InvalidPluginExecutionException e)
            {
                // Only InvalidPluginExecutionException counts as a block; any other exception ends
                // the program unhandled.
                Console.WriteLine("Operation blocked: " + e.Message);
            }
            return 0;
        }
    }
}
