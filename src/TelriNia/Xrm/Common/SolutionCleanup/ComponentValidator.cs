/*
 * Checks whether out-of-date components exist by querying a configured entity for a record whose
 * name field equals a cleanup message. The value field of the first returned record is read as
 * JSON, and its AnyExist flag is the answer. RaiseError throws a plugin exception whose text names
 * the PowerPack. All settings are fixed in the constructor.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace TelriNia.Xrm.Common.SolutionCleanup
{
    public class ComponentValidator
    {
        private string _powerPackName;
        private string _entityName;
        private string _nameField;
        private string _valueField;
        private string _cleanupExtensionMessage;

        public ComponentValidator(string powerPackName, string entityName, string nameField, string valueField, string cleanupExtensionMessage)
        {
            _powerPackName = powerPackName;
            _entityName = entityName;
            _nameField = nameField;
            _valueField = valueField;
            _cleanupExtensionMessage = cleanupExtensionMessage;
        }

        public bool AnyExist(IOrganizationService service)
        {
            QueryExpression query = new QueryExpression(_entityName);
            // Requesting the value column matters, because a lookup plugin such as
            // POExtensionPlugin skips queries that do not ask for it.
            query.ColumnSet.AddColumns(_nameField, _valueField);
            query.Criteria.AddCondition(_nameField, ConditionOperator.Equal, _cleanupExtensionMessage);
            query.NoLock = true;

            // Presumably served by a lookup plugin that replaces the value. When no record answers,
            // nothing reports out-of-date components.
            EntityCollection results = service.RetrieveMultiple(query);
            Entity result = results.Entities.FirstOrDefault();
            if (result == null)
                return false;

            // A record without this value gives null here, and Encoding.GetBytes then throws
            // ArgumentNullException.
            var json = result.GetAttributeValue<string>(_valueField);
            ComponentValidationResponse response = ToObjectFromJSON<ComponentValidationResponse>(json);

            return response.AnyExist;
        }

        /// <summary>
        /// The PowerPack name is placed twice: once as the detector and once in the configuration
        /// location.
        /// </summary>
        public string GetErrorMessage(string powerPackName)
        {
            return powerPackName + " has detected out-of-date components which are not compatible with your current PowerPack version. To resolve the conflict, please open the " + powerPackName + " Configuration located in Settings > Solutions > Configuration.  If you continue to see this message, please contact TelriNia.";
        }

        /// <summary>
        /// Always throws, using the name the caller passes rather than the one given to the
        /// constructor.
        /// </summary>
        public void RaiseError(string powerPackName)
        {
            throw new InvalidPluginExecutionException(GetErrorMessage(powerPackName));
        }

        /// <summary>
        /// The JSON text is encoded as UTF-16 bytes before DataContractJsonSerializer reads it from
        /// the stream.
        /// </summary>
        private T ToObjectFromJSON<T>(string json)
        {
            using (var mStream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));

                return (T)ser.ReadObject(mStream);
            }
        }
    }

    /// <summary>
    /// The serializer matches the JSON keys to these public property names, with case counting.
    /// </summary>
    public class ComponentValidationResponse
    {
        public bool AnyExist { get; set; }
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
