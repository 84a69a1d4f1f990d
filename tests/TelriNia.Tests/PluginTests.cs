/*
 * Runs two plug-ins through the Pipeline stub. POExtensionPlugin handles a post-operation
 * RetrieveMultiple on the configured entity whose query filters on name and value and asks for the
 * value column. It runs the extension named by the query and puts the result into the first
 * returned record, or into one new record when none came back. Configuration errors come back as
 * ReportError JSON in that value. SolutionComponentValidator, run on Create of a solution at stage
 * 20, reads a stored JSON answer and throws while AnyExist is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Stubs;
using TelriNia.Examples.PluginHost;
using TelriNia.Xrm.Common;
using TelriNia.Xrm.Common.SolutionCleanup;
using Xunit;

namespace TelriNia.Tests
{
    /// <summary>
    /// Prefixes its input, so a test can tell the extension's output from the stored value.
    /// </summary>
    public class EchoExtension : POExtension
    {
        public override string Execute(string strValue, IServiceProvider pvdr, IOrganizationService svc)
        {
            return "echo:" + strValue;
        }
    }

    public class ParametersExtension : POExtension
    {
        private readonly Dictionary<string, string> _parameters;

        public ParametersExtension(Dictionary<string, string> parameters)
        {
            _parameters = parameters;
        }

        public override string Execute(string strValue, IServiceProvider pvdr, IOrganizationService svc)
        {
            // Sorting by key fixes the output order, so one expected string matches however the
            // dictionary was filled.
            return string.Join(";", _parameters.OrderBy(pair => pair.Key).Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public class POExtensionPluginTests
    {
        /// <summary>
        /// Names the entity, id, name and value fields; leaving out EntityIdField makes the
        /// configuration unusable.
        /// </summary>
        private const string Fields = "<EntityName>pola_config</EntityName><EntityIdField>pola_configid</EntityIdField><NameField>pola_name</NameField><ValueField>pola_value</ValueField>";

        /// <summary>
        /// Builds an unsecure configuration that declares exactly one extension with optional
        /// Parameter elements.
        /// </summary>
        private static string Config(string fields, string name, string type, string parameters = "")
        {
            return "<Configuration>" + fields + "<Extensions><Extension><Name>" + name + "</Name><Type>" + type + "</Type><Parameters>" + parameters + "</Parameters></Extension></Extensions></Configuration>";
        }

        /// <summary>
        /// The name condition picks the extension and the value condition carries its input string.
        /// </summary>
        private static QueryExpression Query(string name, string value, params string[] columns)
        {
            QueryExpression query = new QueryExpression("pola_config");
            query.ColumnSet = new ColumnSet(columns);
            query.Criteria.AddCondition("pola_name", ConditionOperator.Equal, name);
            query.Criteria.AddCondition("pola_value", ConditionOperator.Equal, value);
            return query;
        }

        /// <summary>
        /// One record whose value "stored" shows whether the plug-in changed the results.
        /// </summary>
        private static EntityCollection Stored()
        {
            Entity stored = new Entity("pola_config", Guid.NewGuid());
            stored["pola_value"] = "stored";
            return new EntityCollection(new List<Entity> { stored });
        }

        /// <summary>Runs the plug-in as its step is registered: post-operation RetrieveMultiple.</summary>
        private static EntityCollection Lookup(POExtensionPlugin plugin, QueryExpression query, EntityCollection found, string entityName = "pola_config", int stage = 40)
        {
            // The query goes in as input and the found collection as output; whatever the plug-in
            // changes shows in the returned collection.
            ParameterCollection outputs = new Pipeline(InMemoryOrganization.Create()).Execute(plugin, "RetrieveMultiple", entityName, stage,
                new ParameterCollection { { "Query", query } },
                new ParameterCollection { { "BusinessEntityCollection", found } });
            return (EntityCollection)outputs["BusinessEntityCollection"];
        }

        [Fact]
        public void ExtensionResultBecomesTheValueOfTheFirstRecordOrOfOneNewRecord()
        {
            // The configuration is passed as the second constructor argument here and as the only
            // one in later tests; both forms give a working plug-in.
            POExtensionPlugin plugin = new POExtensionPlugin(null, Config(Fields, "Echo", typeof(EchoExtension).AssemblyQualifiedName));

            EntityCollection found = Lookup(plugin, Query("Echo", "hello", "pola_value"), Stored());
            // An existing record is kept, and only its value is replaced with the extension
            // result.
            Assert.Equal("echo:hello", Assert.Single(found.Entities)["pola_value"]);

            // With no records found, one record is added, with an empty id, the queried name and
            // the extension result as its value.
            Entity created = Assert.Single(Lookup(plugin, Query("Echo", "again", "pola_value"), new EntityCollection()).Entities);
            Assert.Equal(Guid.Empty, created["pola_configid"]);
            Assert.Equal("Echo", created["pola_name"]);
            Assert.Equal("echo:again", created["pola_value"]);
        }

        [Fact]
        public void DictionaryExtensionGetsItsParametersAndTheFieldNamesOnEveryRun()
        {
            POExtensionPlugin plugin = new POExtensionPlugin(Config(Fields, "Params", typeof(ParametersExtension).AssemblyQualifiedName, "<Parameter name=\"Color\">blue</Parameter>"));
            // Besides the declared Color parameter, the extension receives each configured field
            // name and the queried name as NameFieldValue.
            string expected = "Color=blue;EntityIdField=pola_configid;EntityName=pola_config;NameField=pola_name;NameFieldValue=Params;ValueField=pola_value";

            // The second run on the same instance must see exactly the same parameters as the
            // first.
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal(expected, Lookup(plugin, Query("Params", "x", "pola_value"), Stored()).Entities[0]["pola_value"]);
            }
        }

        /// <summary>
        /// Each row breaks one condition (another entity, stage 20 instead of 40, the name column
        /// instead of the value column), so the stored value must survive.
        /// </summary>
        [Theory]
        [InlineData("account", 40, "pola_value")]
        [InlineData("pola_config", 20, "pola_value")]
        [InlineData("pola_config", 40, "pola_name")]
        public void OtherQueriesAreLeftAlone(string entityName, int stage, string column)
        {
            POExtensionPlugin plugin = new POExtensionPlugin(Config(Fields, "Echo", typeof(EchoExtension).AssemblyQualifiedName));

            Assert.Equal("stored", Lookup(plugin, Query("Echo", "hello", column), Stored(), entityName, stage).Entities[0]["pola_value"]);
        }

        /// <summary>
        /// The first row lacks EntityIdField; the second names a type that cannot be loaded and
        /// gets the message naming the extension.
        /// </summary>
        [Theory]
        [InlineData("<EntityName>pola_config</EntityName><NameField>pola_name</NameField><ValueField>pola_value</ValueField>", "No.Such.Extension", "Missing or invalid configuration values.")]
        [InlineData(Fields, "No.Such.Extension, Nowhere", "Invalid class for 'Cleanup' specified in the unsecure configuration.")]
        public void UnusableConfigurationAnswersWithReportedError(string fields, string type, string message)
        {
            POExtensionPlugin plugin = new POExtensionPlugin(Config(fields, "Cleanup", type));

            // The query value is null, yet the error is still written into the first record's
            // value.
            string json = (string)Lookup(plugin, Query("Cleanup", null, "pola_value"), Stored()).Entities[0]["pola_value"];

            Assert.Equal(POExtension.ReportError(message), json);
            // Reads the JSON back into ComponentValidationResponse to check that it carries
            // Success false and the same message.
            using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                ComponentValidationResponse response = (ComponentValidationResponse)new DataContractJsonSerializer(typeof(ComponentValidationResponse)).ReadObject(ms);
                Assert.False(response.Success);
                Assert.Equal(message, response.ErrorMessage);
            }
        }
    }

    public class SolutionComponentValidatorTests
    {
        private static string Config(string powerPackName)
        {
            // CleanupMessage "Cleanup" is the name of the record the validator reads its answer
            // from.
            return "<Configuration><PowerPackName>" + powerPackName + "</PowerPackName><EntityName>pola_config</EntityName><NameField>pola_name</NameField><ValueField>pola_value</ValueField><CleanupMessage>Cleanup</CleanupMessage></Configuration>";
        }

        /// <summary>
        /// Seeds a record named Cleanup whose value is the answer, e.g. anyExist true gives
        /// {"AnyExist":true,"Success":true}, then runs the validator on a solution Create at stage
        /// 20.
        /// </summary>
        private static void Validate(SolutionComponentValidator validator, bool anyExist)
        {
            InMemoryOrganization org = InMemoryOrganization.Create();
            Entity answer = new Entity("pola_config");
            answer["pola_name"] = "Cleanup";
            answer["pola_value"] = "{\"AnyExist\":" + anyExist.ToString().ToLowerInvariant() + ",\"Success\":true}";
            org.Create(answer);
            new Pipeline(org).Execute(validator, "Create", "solution", 20, new ParameterCollection(), new ParameterCollection());
        }

        [Fact]
        public void BlocksWhileOutOfDateComponentsExistAndAllowsOtherwise()
        {
            SolutionComponentValidator validator = new SolutionComponentValidator(Config("Power Last Activity"), null);

            InvalidPluginExecutionException blocked = Assert.Throws<InvalidPluginExecutionException>(() => Validate(validator, true));
            // The expected text comes from ComponentValidator.GetErrorMessage for the same pack
            // name.
            Assert.Equal(new ComponentValidator(null, null, null, null, null).GetErrorMessage("Power Last Activity"), blocked.Message);
            Validate(validator, false);

            // No record answers the cleanup message: nothing reports out-of-date components.
            InMemoryOrganization org = InMemoryOrganization.Create();
            // The only record has another name, so this run must finish without throwing.
            org.Create(new Entity("pola_config") { ["pola_name"] = "ActivityConfiguration" });
            new Pipeline(org).Execute(validator, "Create", "solution", 20, new ParameterCollection(), new ParameterCollection());
        }

        [Fact]
        public void EachStepKeepsItsOwnConfiguration()
        {
            SolutionComponentValidator first = new SolutionComponentValidator(Config("Power Last Activity"), null);
            // Building a second validator with another pack name must not change the message of
            // the first.
            new SolutionComponentValidator(Config("Power Other Pack"), null);

            Assert.Contains("Power Last Activity has detected", Assert.Throws<InvalidPluginExecutionException>(() => Validate(first, true)).Message);
        }

        [Fact]
        public void ConfigurationThatIsNotXmlFails()
        {
            // The constructor accepts text that is not XML; the failure only appears when the step
            // runs.
            SolutionComponentValidator validator = new SolutionComponentValidator("PowerPackName=Power Last Activity", null);

            InvalidPluginExecutionException failed = Assert.Throws<InvalidPluginExecutionException>(() => Validate(validator, true));
            Assert.Equal("ComponentValidator could not parse the configuration.", failed.Message);
        }
    }
}
