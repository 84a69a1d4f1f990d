// Stand-in for the PowerPack licence registration, whose licence service can't be had here.
// It always refuses: no key, setting or date confirms a registration.
using System;
using Microsoft.Xrm.Sdk;

namespace TelriNia.Xrm.PowerPack.Registration
{
    /// <summary>
    /// Where the licence row is kept: the configuration entity, its name and value fields and the
    /// name of the row.
    /// </summary>
    public class ConfigEntityInfo
    {
        public string EntityName { get; set; }
        public string NameField { get; set; }
        public string ValueField { get; set; }
        public string NameFieldValue { get; set; }
    }

    public class LicenseKeyStatus
    {
        public bool CurrentRegistrationConfirmed { get; private set; }
        public string StatusMessage { get; private set; }

        public LicenseKeyStatus(ConfigEntityInfo configInfo, string product, Guid organizationId, string organizationUniqueName, IOrganizationService service)
        {
            CurrentRegistrationConfirmed = false;
            StatusMessage = "The licence of " + product + " for " + organizationUniqueName + " could not be confirmed: the licence service can't be reached.";
        }
    }
}
