// Stand-in for the online device registration service, which can't be reached here: it makes
// device credentials on this machine and registers nothing anywhere.
using System;
using System.ServiceModel.Description;

namespace Stubs
{
    public static class DeviceRegistration
    {
        public static ClientCredentials NewDeviceCredentials()
        {
            ClientCredentials device = new ClientCredentials();
            device.UserName.UserName = "11" + Guid.NewGuid().ToString("N").Substring(0, 22);
            device.UserName.Password = Guid.NewGuid().ToString("N");
            return device;
        }
    }
}
