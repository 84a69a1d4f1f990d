using System;
using System.Collections.Generic;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using TelriNia.Xrm.Common;
using TelriNia.Xrm.Common.SolutionCleanup;

namespace TelriNia.Examples.PluginHost
{
    /// <summary>
    /// The host's extension for the cleanup message: answers, as the JSON that ComponentValidator
    /// reads, whether the organisation holds a record of the ComponentEntity parameter whose
    /// OutdatedField is set.
    /// </summary>
    public class OutdatedComponentsExtension : POExtension
    {
        private readonly Dictionary<string, string> _parameters;

        public OutdatedComponentsExtension(Dictionary<string, string> parameters)
        {
            _parameters = parameters;
        }

        public override string Execute(string strValue, IServiceProvider pvdr, IOrganizationService svc)
        {
            QueryExpression query = new QueryExpression(_parameters["ComponentEntity"]);
            query.Criteria.AddCondition(_parameters["OutdatedField"], ConditionOperator.Equal, true);
            return ToJSON(new ComponentValidationResponse
            {
                AnyExist = svc.RetrieveMultiple(query).Entities.Count > 0,
                Success = true
            });
        }
    }
}
