/*
 * Plugin step that parses its unsecure XML configuration on each run and builds a
 * ComponentValidator from it. When the validator reports out-of-date components, it throws
 * InvalidPluginExecutionException with the PowerPack message, which makes the platform fail the
 * triggering operation. Otherwise it returns with no effect, and the secure configuration is
 * ignored.
 */
using System;
using System.Xml;
using Microsoft.Xrm.Sdk;

namespace TelriNia.Xrm.Common.SolutionCleanup
{
    public class SolutionComponentValidator : IPlugin
    {
        /// <summary>
        /// Each registered step has its own instance, and so its own configuration.
        /// </summary>
        private string _unsecureConfig;

        private string _powerPackName;
        private string _entityName;
        private string _entityIdField;
        private string _nameField;
        private string _valueField;
        private string _cleanupExtensionMessage;

        /// <summary>
        /// Only the unsecure string is kept, and it is parsed later in Execute rather than here.
        /// </summary>
        public SolutionComponentValidator(string unsecureConfig, string secureConfig)
        {
            _unsecureConfig = unsecureConfig;
        }
        
        public void Execute(IServiceProvider serviceProvider)
        {
            var context = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));
            var factory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
            var service = factory.CreateOrganizationService(context.UserId);

            // Parsed on every execution; fields absent from the XML keep earlier values.
            ParseConfig(_unsecureConfig);

            ComponentValidator validator = new ComponentValidator(_powerPackName, _entityName, _nameField, _valueField, _cleanupExtensionMessage);

            if (validator.AnyExist(service))
                validator.RaiseError(_powerPackName);
        }

        /// <summary>
        /// Reads the direct children of the root element by exact name and ignores any other
        /// element.
        /// </summary>
        protected void ParseConfig(string xml)
        {
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);

                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "PowerPackName":
                            _powerPackName = node.InnerText.Trim();
                            break;
                        case "EntityName":
                            _entityName = node.InnerText.Trim();
                            break;
                        case "EntityIdField":
                            _entityIdField = node.InnerText.Trim();
                            break;
                        case "NameField":
                            _nameField = node.InnerText.Trim();
                            break;
                        case "ValueField":
                            _valueField = node.InnerText.Trim();
                            break;
                        case "CleanupMessage":
                            _cleanupExtensionMessage = node.InnerText.Trim();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidPluginExecutionException("ComponentValidator could not parse the configuration.", e);
            }
        }
    }
}
