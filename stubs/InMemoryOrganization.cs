// Stand-in for a Dynamics CRM organisation, which can't be had here (and the SDK's SOAP client
// reaches no server under Mono): an OrganizationServiceProxy that keeps its records in memory and
// serves the calls this project makes, on those records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;

namespace Stubs
{
    public class InMemoryOrganization : OrganizationServiceProxy
    {
        private Dictionary<string, Dictionary<Guid, Entity>> _records;

        public Guid UserId { get; private set; }
        public Guid BusinessUnitId { get; private set; }
        public Guid OrganizationId { get; private set; }

        /// <summary>
        /// Every constructor of OrganizationServiceProxy that a subclass can reach sets up the
        /// service's channel, so Create makes the object without running one and this one is
        /// never called; no field those constructors set is used here, and Dispose is overridden
        /// because no channel is ever opened.
        /// </summary>
        private InMemoryOrganization()
            : base((IServiceManagement<IOrganizationService>)null, (ClientCredentials)null)
        {
        }

        public static InMemoryOrganization Create()
        {
            InMemoryOrganization org = (InMemoryOrganization)FormatterServices.GetUninitializedObject(typeof(InMemoryOrganization));
            org._records = new Dictionary<string, Dictionary<Guid, Entity>>();
            org.UserId = Guid.NewGuid();
            org.BusinessUnitId = Guid.NewGuid();
            org.OrganizationId = Guid.NewGuid();
            return org;
        }

        protected override void Dispose(bool disposing)
        {
        }

        protected override Guid CreateCore(Entity entity)
        {
            Entity stored = new Entity(entity.LogicalName);
            stored.Id = entity.Id == Guid.Empty ? Guid.NewGuid() : entity.Id;
            foreach (KeyValuePair<string, object> attribute in entity.Attributes)
            {
                stored[attribute.Key] = attribute.Value;
            }
            if (!_records.ContainsKey(entity.LogicalName))
            {
                _records[entity.LogicalName] = new Dictionary<Guid, Entity>();
            }
            // The server refuses a second record with an id already in use, but this stub simply
            // replaces the stored record.
            _records[entity.LogicalName][stored.Id] = stored;
            return stored.Id;
        }

        protected override Entity RetrieveCore(string entityName, Guid id, ColumnSet columnSet)
        {
            return Project(Find(entityName, id), columnSet);
        }

        protected override void UpdateCore(Entity entity)
        {
            Entity stored = Find(entity.LogicalName, entity.Id);
            foreach (KeyValuePair<string, object> attribute in entity.Attributes)
            {
                stored[attribute.Key] = attribute.Value;
            }
        }

        protected override EntityCollection RetrieveMultipleCore(QueryBase query)
        {
            QueryExpression expression = query as QueryExpression;
            if (expression == null)
            {
                // The server also answers FetchExpression and QueryByAttribute; this stub throws
                // for every query type but QueryExpression.
                throw new NotSupportedException("The organisation stand-in answers QueryExpression only.");
            }
            List<Entity> matches = Table(expression.EntityName).Values.Where(record => Matches(record, expression.Criteria)).ToList();
            IOrderedEnumerable<Entity> ordered = null;
            foreach (OrderExpression order in expression.Orders)
            {
                Func<Entity, object> key = record => Plain(record.Contains(order.AttributeName) ? record[order.AttributeName] : null);
                if (ordered == null)
                {
                    ordered = order.OrderType == OrderType.Ascending ? matches.OrderBy(key, Comparer<object>.Default) : matches.OrderByDescending(key, Comparer<object>.Default);
                }
                else
                {
                    ordered = order.OrderType == OrderType.Ascending ? ordered.ThenBy(key, Comparer<object>.Default) : ordered.ThenByDescending(key, Comparer<object>.Default);
                }
            }
            if (ordered != null)
            {
                matches = ordered.ToList();
            }

            EntityCollection result = new EntityCollection();
            result.EntityName = expression.EntityName;
            IEnumerable<Entity> page = matches;
            PagingInfo paging = expression.PageInfo;
            if (paging != null && paging.Count > 0)
            {
                int pageNumber = Math.Max(paging.PageNumber, 1);
                page = matches.Skip((pageNumber - 1) * paging.Count).Take(paging.Count);
                result.MoreRecords = matches.Count > pageNumber * paging.Count;
                // The server's paging cookie names the first and last record ids of the page,
                // while this stub's cookie carries only the page number.
                result.PagingCookie = result.MoreRecords ? "<cookie page=\"" + pageNumber + "\" />" : null;
            }
            result.TotalRecordCount = paging != null && paging.ReturnTotalRecordCount ? matches.Count : -1;
            foreach (Entity record in page)
            {
                result.Entities.Add(Project(record, expression.ColumnSet));
            }
            return result;
        }

        protected override OrganizationResponse ExecuteCore(OrganizationRequest request)
        {
            if (request is WhoAmIRequest)
            {
                WhoAmIResponse whoAmI = new WhoAmIResponse();
                whoAmI.Results["UserId"] = UserId;
                whoAmI.Results["BusinessUnitId"] = BusinessUnitId;
                whoAmI.Results["OrganizationId"] = OrganizationId;
                return whoAmI;
            }
            RetrieveEntityRequest retrieveEntity = request as RetrieveEntityRequest;
            if (retrieveEntity != null)
            {
                // An entity is known once it holds a record; its attributes are those its records
                // carry.
                EntityMetadata metadata = new EntityMetadata { LogicalName = retrieveEntity.LogicalName };
                AttributeMetadata[] attributes = Table(retrieveEntity.LogicalName).Values
                    .SelectMany(record => record.Attributes.Keys).Distinct()
                    .Select(name => new AttributeMetadata { LogicalName = name }).ToArray();
                // The SDK keeps this setter internal; the server fills it when it deserialises.
                typeof(EntityMetadata).GetProperty("Attributes").SetValue(metadata, attributes);
                RetrieveEntityResponse response = new RetrieveEntityResponse();
                response.Results["EntityMetadata"] = metadata;
                return response;
            }
            // The server serves every message, but this stub serves only WhoAmI and RetrieveEntity
            // and throws NotSupportedException for the rest.
            throw new NotSupportedException("The organisation stand-in does not serve " + request.RequestName + ".");
        }

        private Dictionary<Guid, Entity> Table(string entityName)
        {
            if (!_records.ContainsKey(entityName))
            {
                // The server returns an empty collection for an existing entity with no records,
                // but this stub faults for any entity that holds no record yet.
                throw Fault("Could not find an entity with name " + entityName + ".");
            }
            return _records[entityName];
        }

        private Entity Find(string entityName, Guid id)
        {
            Dictionary<Guid, Entity> table = Table(entityName);
            if (!table.ContainsKey(id))
            {
                throw Fault(entityName + " With Id = " + id + " Does Not Exist");
            }
            return table[id];
        }

        private static FaultException<OrganizationServiceFault> Fault(string message)
        {
            return new FaultException<OrganizationServiceFault>(new OrganizationServiceFault { Message = message }, new FaultReason(message));
        }

        private static Entity Project(Entity record, ColumnSet columnSet)
        {
            Entity copy = new Entity(record.LogicalName);
            copy.Id = record.Id;
            // As on the server, an attribute without a value is not returned.
            foreach (KeyValuePair<string, object> attribute in record.Attributes)
            {
                if (attribute.Value != null && (columnSet == null || columnSet.AllColumns || columnSet.Columns.Contains(attribute.Key)))
                {
                    copy[attribute.Key] = attribute.Value;
                }
            }
            return copy;
        }

        private static bool Matches(Entity record, FilterExpression filter)
        {
            List<bool> results = filter.Conditions.Select(condition => Matches(record, condition))
                .Concat(filter.Filters.Select(inner => Matches(record, inner))).ToList();
            if (results.Count == 0)
            {
                return true;
            }
            return filter.FilterOperator == LogicalOperator.And ? results.All(result => result) : results.Any(result => result);
        }

        private static bool Matches(Entity record, ConditionExpression condition)
        {
            object value = Plain(record.Contains(condition.AttributeName) ? record[condition.AttributeName] : null);
            switch (condition.Operator)
            {
                case ConditionOperator.Equal:
                case ConditionOperator.In:
                    return condition.Values.Any(wanted => SameValue(value, Plain(wanted)));
                case ConditionOperator.OnOrAfter:
                    DateTime day = (DateTime)condition.Values[0];
                    return value is DateTime && ((DateTime)value).Date >= day.Date;
                default:
                    // The server supports many more condition operators; this stub throws for any
                    // but Equal, In and OnOrAfter.
                    throw new NotSupportedException("The organisation stand-in does not serve the " + condition.Operator + " condition.");
            }
        }

        private static bool SameValue(object value, object wanted)
        {
            if (value is string && wanted is string)
            {
                return string.Equals((string)value, (string)wanted, StringComparison.OrdinalIgnoreCase);
            }
            return object.Equals(value, wanted);
        }

        /// <summary>
        /// The value a condition or an order compares: the number of an option set, the id of a
        /// reference, the amount of money.
        /// </summary>
        private static object Plain(object value)
        {
            if (value is OptionSetValue)
            {
                return ((OptionSetValue)value).Value;
            }
            if (value is EntityReference)
            {
                return ((EntityReference)value).Id;
            }
            if (value is Money)
            {
                return ((Money)value).Value;
            }
            return value;
        }
    }
}
