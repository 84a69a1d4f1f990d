/*
 * Reads an XML configuration that names an entity, its id, name and value fields, and a set of
 * named extension types, then hooks post-operation (stage 40) RetrieveMultiple requests on that
 * entity. When the query has an Equal condition on the name field naming a configured extension,
 * it creates that extension and runs it with the string from the value-field condition. It writes
 * the result into the value field of the first returned record, or into a new record it adds.
 * Failures are written the same way through POExtension.ReportError. Configuration is parsed once,
 * in the constructor, and the dictionaries it fills serve every later Execute call on the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System.Xml;
using System.ServiceModel;

namespace TelriNia.Xrm.Common
{
    public class POExtensionPlugin : IPlugin
    {
        /// <summary>
        /// These four stay null until the configuration sets them, and Execute throws its
        /// missing-configuration error while any of them is null.
        /// </summary>
        protected string	m_strEntityName		= null;
        protected string	m_strEntityIdFieldName = null;
        protected string	m_strNameFieldName = null;
        protected string	m_strValueFieldName = null;
        /// <summary>
        /// Maps each extension name to the Type from Type.GetType; that call returns null for a
        /// name it cannot resolve, and GetExtension turns a stored null into an error.
        /// </summary>
        protected Dictionary<string,
            Type> m_dctExtensions =
            new Dictionary<string, Type>();
        /// <summary>
        /// Has an entry only for extensions whose configuration includes a Parameters element.
        /// </summary>
        protected Dictionary<string,
            Dictionary<string, string>> m_dctParams =
            new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// The constructor signature GetExtension looks for: a single Dictionary&lt;string,
        /// string&gt; argument.
        /// </summary>
        protected static Type[] s_atypDictionary =
            new Type[] { Type.GetType("System.Collections.Generic.Dictionary`2[System.String,System.String]") };

        /// <summary>
        /// The unsecure string wins; the secure one is parsed only when the unsecure one is null or
        /// empty, so the two are never merged.
        /// </summary>
        public POExtensionPlugin(string strUnsecureConfig = null, string strSecureConfig = null)
        {
            if (!String.IsNullOrEmpty(strUnsecureConfig))
            {
                ParseConfigString(strUnsecureConfig);
            }
            else if (!String.IsNullOrEmpty(strSecureConfig))
            {
                ParseConfigString(strSecureConfig);
            }
        }

        protected void ParseConfigString(string strXML)
        {
            if (strXML == null || strXML.Length == 0)
            {
                return;
            }

            // Any exception, such as malformed XML, a duplicate extension name or a Parameter
            // without a name attribute, ends parsing silently: values read before it remain, later
            // ones are never read, and Execute may then report missing configuration.
            try
            {
                XmlDocument xmld = new XmlDocument();
                xmld.LoadXml(strXML);
                // Only direct children of the root element are read, and unknown element names
                // fall through the switch.
                foreach (XmlNode node in xmld.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "EntityName":
                            m_strEntityName = node.InnerText.Trim();
                            break;
                        case "EntityIdField":
                            m_strEntityIdFieldName = node.InnerText.Trim();
                            break;
                        case "NameField":
                            m_strNameFieldName = node.InnerText.Trim();
                            break;
                        case "ValueField":
                            m_strValueFieldName = node.InnerText.Trim();
                            break;
                        case "Extensions":
                            foreach (XmlNode nodeExt in node.ChildNodes)
                            {
                                if (nodeExt.Name != "Extension")
                                {
                                    continue;
                                }
                                string strExtensionName = null;
                                string strClassName = null;
                                Dictionary<string, string> dctParams = null;
                                // Within one Extension, a repeated Name, Type or Parameters
                                // element replaces the earlier one.
                                foreach (XmlNode nodeSub in nodeExt)
                                {
                                    if (nodeSub.Name == "Name")
                                    {
                                        strExtensionName = nodeSub.InnerText.Trim();
                                    }
                                    else if (nodeSub.Name == "Type")
                                    {
                                        strClassName = nodeSub.InnerText.Trim();
                                    }
                                    else if (nodeSub.Name == "Parameters")
                                    {
                                        dctParams = GetParams(nodeSub);
                                    }
                                }
                                // Name and Type are both required; an Extension lacking either is
                                // skipped, while Parameters may be absent.
                                if (strExtensionName == null || strClassName == null)
                                {
                                    continue;
                                }
                                // Dictionary.Add throws on a second extension with the same name,
                                // which the outer catch turns into the end of parsing.
                                m_dctExtensions.Add(strExtensionName,
                                    Type.GetType(strClassName));
                                if (dctParams != null)
                                {
                                    m_dctParams.Add(strExtensionName, dctParams);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collects Parameter children as name attribute to trimmed text. A missing attribute or a
        /// repeated name throws, which ParseConfigString catches.
        /// </summary>
        protected static Dictionary<string, string> GetParams(XmlNode nodeParams)
        {
            Dictionary<string, string> dctParams = new Dictionary<string, string>();
            foreach (XmlNode nodeParam in nodeParams)
            {
                if (nodeParam.Name != "Parameter")
                {
                    continue;
                }
                string strKey = nodeParam.Attributes["name"].Value;
                string strVal = nodeParam.InnerText.Trim();
                dctParams.Add(strKey, strVal);
            }
            return dctParams;
        }

        /// <summary>
        /// Returns a copy of the stored parameters with the plugin's field names added, so every
        /// call for the same extension starts from the configured parameters.
        /// </summary>
        protected Dictionary<string, string> ConfigParams(string strExtensionName)
        {
            Dictionary<string, string> dctParams = null;
            if (m_dctParams.ContainsKey(strExtensionName))
            {
                dctParams = new Dictionary<string, string>(m_dctParams[strExtensionName]);
            }
            else
            {
                dctParams = new Dictionary<string, string>();
            }
            // Add throws if a stored parameter already uses one of these five keys, for example a
            // Parameter named "EntityName".
            dctParams.Add("EntityName", m_strEntityName);
            dctParams.Add("EntityIdField", m_strEntityIdFieldName);
            dctParams.Add("NameField", m_strNameFieldName);
            dctParams.Add("ValueField", m_strValueFieldName);
            dctParams.Add("NameFieldValue", strExtensionName);
            return dctParams;
        }

        /// <summary>
        /// Returns null for an unknown name, so Execute leaves the query untouched. The lock guards
        /// only the dictionary read, and each call builds a new extension instance.
        /// </summary>
        protected POExtension GetExtension(string strName)
        {
            Type typ = null;
            lock (m_dctExtensions)
            {
                if (!m_dctExtensions.ContainsKey(strName))
                {
                    return null;
                }
                typ = m_dctExtensions[strName];
                if (typ == null)
                {
                    // Reached when the configured Type name did not resolve; Execute catches this
                    // and reports it as the output value.
                    throw new POExtensionException(
                        "Invalid class for '"
                        + strName
                        + "' specified in the unsecure configuration.");
                }
            }
            POExtension extn;
            // A type with a dictionary constructor receives ConfigParams, its parameters plus the
            // five field keys; any other type is built with its parameterless constructor.
            if (typ.GetConstructor(s_atypDictionary) != null)
            {
                extn = (POExtension)Activator.CreateInstance(
                    typ,
                    new object[] { ConfigParams(strName) });
            }
            else
            {
                extn = (POExtension)Activator.CreateInstance(typ);
            }
            return extn;
        }

        public void Execute(IServiceProvider pvdr)
        {
            IPluginExecutionContext ctxt =
                (IPluginExecutionContext)pvdr.GetService(
                typeof(IPluginExecutionContext));
            IOrganizationServiceFactory fctry =
                (IOrganizationServiceFactory)pvdr.GetService(
                typeof(IOrganizationServiceFactory));
            // Operations the extension performs through svc run as the user who issued the query.
            IOrganizationService svc = fctry.CreateOrganizationService(ctxt.UserId);
            string strName = null;

            try
            {
                if (m_strEntityName == null || m_strEntityIdFieldName == null || m_strNameFieldName == null || m_strValueFieldName == null)
                {
                    throw new POExtensionException("Missing or invalid configuration values.");
                }
                // Only post-operation RetrieveMultiple on the configured entity is handled;
                // everything else returns with no output change.
                if (ctxt.Stage != 40
                    || !ctxt.MessageName.Equals(
                        "RetrieveMultiple",
                        StringComparison.InvariantCultureIgnoreCase)
                    || !ctxt.PrimaryEntityName.Equals(
                        m_strEntityName,
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                if (ctxt.InputParameters == null || !ctxt.InputParameters.Contains("Query"))
                {
                    return;
                }

                // The cast yields null for other query kinds, such as FetchExpression, so those
                // pass through.
                QueryExpression qryexpr = ctxt.InputParameters["Query"] as QueryExpression;
                if (qryexpr == null || qryexpr.Criteria == null)
                {
                    return;
                }

                DataCollection<ConditionExpression> dctConditions = null;
                // Conditions come from the top-level criteria when there are any; otherwise only
                // the first nested filter is read, and further filters are ignored.
                if (qryexpr.Criteria.Conditions != null && qryexpr.Criteria.Conditions.Count >= 1)
                {
                    dctConditions = qryexpr.Criteria.Conditions;
                }
                else if (qryexpr.Criteria.Filters != null && qryexpr.Criteria.Filters.Count >= 1 
                    && qryexpr.Criteria.Filters[0].Conditions.Count >= 1)
                {
                    dctConditions = qryexpr.Criteria.Filters[0].Conditions;
                }
                if (dctConditions == null)
                {
                    return;
                }

                POExtension extn = null;
                string strValue = null;
                // For conditions name = "Foo" and value = "bar", strName becomes "Foo", extn is
                // Foo's type and strValue is "bar". A later name condition replaces an earlier
                // one, the value condition's operator is not checked, and without a value
                // condition strValue stays null.
                foreach (ConditionExpression cond in dctConditions )
                {
                    if (cond.AttributeName.Equals(
                            m_strNameFieldName,
                            StringComparison.InvariantCultureIgnoreCase)
                        && cond.Operator.Equals(ConditionOperator.Equal)
                        && cond.Values.Count == 1
                        && cond.Values[0] is String)
                    {
                        strName = cond.Values[0] as String;
                        extn = GetExtension(strName);
                    }
                    else if (cond.AttributeName.Equals(
                        m_strValueFieldName,
                        StringComparison.InvariantCultureIgnoreCase)
                        && cond.Values.Count == 1
                        && cond.Values[0] is String)
                    {
                        strValue = cond.Values[0] as String;
                    }
                }
                if (extn == null)
                {
                    return;
                }
                // Runs the extension only when the query asks for the value column (by name in any
                // letter case, or through all columns), so lookups not needing a result avoid the work.
                if (qryexpr.ColumnSet == null
                    || qryexpr.ColumnSet.Columns == null
                    || !(qryexpr.ColumnSet.AllColumns || qryexpr.ColumnSet.Columns.Contains(m_strValueFieldName, StringComparer.InvariantCultureIgnoreCase)))
                {
                    return;
                }
                // The extension gets the raw service provider too, so it can read the same
                // execution context.
                string strResult = extn.Execute(
                    strValue,
                    pvdr,
                    svc);
                AddOutputValue(ctxt, strName, strResult);
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                string message = e.Message;
                if (e.Detail != null && !string.IsNullOrWhiteSpace(e.Detail.Message))
                {
                    message += " -- " + e.Detail.Message;
                }
                AddOutputValue(ctxt, strName, POExtension.ReportError(message));
            }
            catch (Exception e)
            {
                // strName is still null when the failure comes before a name condition is found,
                // for example the configuration check, so an added record then carries a null
                // name.
                AddOutputValue(ctxt, strName, POExtension.ReportError(e.Message));
            }
        }

        /// <summary>
        /// Writes the value into the first returned record if any exist; otherwise adds one record
        /// with an empty id carrying the requested name. A field the configuration does not name is
        /// left out.
        /// </summary>
        private void AddOutputValue(IPluginExecutionContext ctxt, string strName, string strValue)
        {
            EntityCollection entc = null;

            // When the platform supplied no collection, one is created and stored so the caller
            // still receives the value.
            if (ctxt.OutputParameters.Contains("BusinessEntityCollection"))
            {
                entc = (EntityCollection)ctxt.OutputParameters["BusinessEntityCollection"];
            }
            else
            {
                entc = new EntityCollection(new List<Entity>());
                ctxt.OutputParameters["BusinessEntityCollection"] = entc;
            }
            // Only the first returned record gets the value; any others are left unchanged.
            if (entc.Entities.Count > 0)
            {
                entc.Entities[0][m_strValueFieldName] = strValue;
            }
            else
            {
                Entity entForm = new Entity(m_strEntityName);
                entForm.Id = Guid.Empty;
                if (m_strEntityIdFieldName != null)
                    entForm[m_strEntityIdFieldName] = entForm.Id;
                if (m_strNameFieldName != null)
                    entForm[m_strNameFieldName] = strName;
                entForm[m_strValueFieldName] = strValue;
                entc.Entities.Add(entForm);
            }
        }
    }

    /// <summary>
    /// Raised for configuration problems; Execute catches it like any other exception and reports
    /// its message as the value.
    /// </summary>
    public class POExtensionException : System.Exception
    {
        public POExtensionException()
            : base()
        {
        }

        public POExtensionException(string strMessage)
            : base(strMessage)
        {
        }
    }
}
