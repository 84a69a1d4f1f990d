/*
 * Plays the CRM server's part for plug-ins run outside it. Execute builds a RemoteExecutionContext
 * for one message, entity and stage, then hands the plug-in a service provider that gives that
 * context, with this object as the service factory. Because CreateOrganizationService returns this
 * object, a plug-in's queries come back through RetrieveMultiple here. RetrieveMultiple first asks
 * the wrapped organisation and then runs the step registered for the queried entity on the result.
 * Every other organisation call goes straight to the wrapped organisation, so steps run only after
 * RetrieveMultiple.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace TelriNia.Examples.PluginHost
{
    /// <summary>
    /// Does the CRM server's part for the plug-ins: runs a plug-in with an execution context and
    /// the organisation, and runs the plug-ins registered post-operation (stage 40) on
    /// RetrieveMultiple of an entity after each such query made through it.
    /// </summary>
    public class Pipeline : IOrganizationService, IOrganizationServiceFactory
    {
        /// <summary>
        /// Every call ends up on this organisation; the pipeline itself keeps no records.
        /// </summary>
        private readonly IOrganizationService _organization;
        /// <summary>
        /// One step per entity logical name, looked up with the dictionary's default case-sensitive
        /// comparer.
        /// </summary>
        private readonly Dictionary<string, IPlugin> _retrieveMultipleSteps = new Dictionary<string, IPlugin>();

        /// <summary>Where the values returned by registered steps are written, if anywhere.</summary>
        public TextWriter Trace { get; set; }

        public Pipeline(IOrganizationService organization)
        {
            _organization = organization;
        }

        public void RegisterRetrieveMultiple(string entityName, IPlugin plugin)
        {
            // Registering a second plug-in for the same entity replaces the first, because the
            // indexer overwrites the key.
            _retrieveMultipleSteps[entityName] = plugin;
        }

        public ParameterCollection Execute(IPlugin plugin, string messageName, string entityName, int stage, ParameterCollection inputs, ParameterCollection outputs)
        {
            RemoteExecutionContext context = new RemoteExecutionContext();
            context.MessageName = messageName;
            context.PrimaryEntityName = entityName;
            context.Stage = stage;
            // Each run gets a fresh random user id, so no plug-in run here sees a real user.
            context.UserId = Guid.NewGuid();
            // The caller's pairs are copied into the context's own collections, so a parameter the
            // plug-in replaces shows in the returned collection, not in outputs.
            context.InputParameters.AddRange(inputs);
            context.OutputParameters.AddRange(outputs);
            // The plug-in runs synchronously, and any exception it throws, such as
            // InvalidPluginExecutionException, passes out of Execute to the caller.
            plugin.Execute(new ServiceProvider(context, this));
            return context.OutputParameters;
        }

        public IOrganizationService CreateOrganizationService(Guid? userId)
        {
            // userId is ignored: a plug-in asking for a service for any user, or none, gets this
            // pipeline, so its own queries also trigger registered steps.
            return this;
        }

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            // The query always runs on the organisation first, and the step sees those results as
            // the post-operation output.
            EntityCollection results = _organization.RetrieveMultiple(query);
            QueryExpression expression = query as QueryExpression;
            // Only a QueryExpression carries the EntityName used as the key; other query types,
            // and entities with no step, get the organisation's results unchanged.
            if (expression == null || !_retrieveMultipleSteps.ContainsKey(expression.EntityName))
            {
                return results;
            }
            // Stage 40 is post-operation: the step gets the query as the Query input and the
            // results as the BusinessEntityCollection output.
            ParameterCollection outputs = Execute(_retrieveMultipleSteps[expression.EntityName], "RetrieveMultiple", expression.EntityName, 40,
                new ParameterCollection { { "Query", query } },
                new ParameterCollection { { "BusinessEntityCollection", results } });
            // The step may have put a different collection in the output, so the value is read
            // back rather than the original results being returned.
            results = (EntityCollection)outputs["BusinessEntityCollection"];
            if (Trace != null)
            {
                foreach (Entity record in results.Entities)
                {
                    // Only columns named in the query's ColumnSet are traced, and a ColumnSet
                    // built with AllColumns has an empty Columns list, so nothing is written for
                    // it. For example, columns name and value over two result records write four
                    // lines.
                    foreach (string column in expression.ColumnSet.Columns)
                    {
                        // GetAttributeValue gives null for a column the record lacks, which prints
                        // as nothing after the equals sign.
                        Trace.WriteLine("{0}.{1} = {2}", expression.EntityName, column, record.GetAttributeValue<object>(column));
                    }
                }
            }
            return results;
        }

        public Guid Create(Entity entity)
        {
            return _organization.Create(entity);
        }

        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
        {
            return _organization.Retrieve(entityName, id, columnSet);
        }

        public void Update(Entity entity)
        {
            _organization.Update(entity);
        }

        public void Delete(string entityName, Guid id)
        {
            _organization.Delete(entityName, id);
        }

        public OrganizationResponse Execute(OrganizationRequest request)
        {
            return _organization.Execute(request);
        }

        public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            _organization.Associate(entityName, entityId, relationship, relatedEntities);
        }

        public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            _organization.Disassociate(entityName, entityId, relationship, relatedEntities);
        }

        private class ServiceProvider : IServiceProvider
        {
            private readonly IPluginExecutionContext _context;
            private readonly IOrganizationServiceFactory _factory;

            public ServiceProvider(IPluginExecutionContext context, IOrganizationServiceFactory factory)
            {
                _context = context;
                _factory = factory;
            }

            /// <summary>
            /// Only these two services are answered; any other type, such as a tracing service,
            /// gives null.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IPluginExecutionContext))
                {
                    return _context;
                }
                if (serviceType == typeof(IOrganizationServiceFactory))
                {
                    return _factory;
                }
                return null;
            }
        }
    }
}
