using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Xrm.Sdk;
using TelriNia.Xrm.Common.SolutionCleanup;

namespace TelriNia.Xrm.Common
{
    /// <summary>
    /// Base of the extensions POExtensionPlugin runs by name: each turns the value given in a
    /// query into the value returned in the configured value field.
    /// </summary>
    public abstract class POExtension
    {
        public abstract string Execute(string strValue, IServiceProvider pvdr, IOrganizationService svc);

        /// <summary>
        /// The value returned in place of a result when an extension fails: the JSON answer that
        /// ComponentValidator reads, with Success false and the message.
        /// </summary>
        public static string ReportError(string strMessage)
        {
            return ToJSON(new ComponentValidationResponse { Success = false, ErrorMessage = strMessage });
        }

        /// <summary>
        /// The answer as the JSON text that ComponentValidator reads.
        /// </summary>
        protected static string ToJSON(ComponentValidationResponse response)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ComponentValidationResponse));
                serializer.WriteObject(ms, response);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
