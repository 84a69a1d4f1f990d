using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Stubs;
using TelriNia.Crm.UtilityTool.LastActivityDataUpdate;
using Xunit;

// The tool's classes share log.txt beside the executable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelriNia.Tests
{
    /// <summary>
    /// Seeds the organisation stand-in as CRM holds records and activities, and reaches the
    /// tool's private members as the program itself sets them.
    /// </summary>
    internal static class Crm
    {
        /// <summary>
        /// The log is looked for beside the assembly holding LastActivityRecords, where the tests
        /// expect the tool to write it.
        /// </summary>
        public static readonly string LogPath = Path.Combine(Path.GetDirectoryName(typeof(LastActivityRecords).Assembly.Location), "log.txt");

        public static EntityReference Record(InMemoryOrganization org, string entityName, string name, string stateField, int state, EntityReference parent = null)
        {
            Entity record = new Entity(entityName);
            record["name"] = name;
            record[stateField] = new OptionSetValue(state);
            if (parent != null)
            {
                record["parentcustomerid"] = parent;
            }
            return new EntityReference(entityName, org.Create(record)) { Name = name };
        }

        /// <summary>
        /// A completed activity: the record of its own type and its activitypointer row. A null
        /// end leaves actualend without a value.
        /// </summary>
        public static void Activity(InMemoryOrganization org, string type, string subject, DateTime? end, EntityReference regarding, string partyField = null, params EntityReference[] parties)
        {
            Entity activity = new Entity(type);
            activity["subject"] = subject;
            activity["statecode"] = new OptionSetValue(1);
            activity["actualend"] = end;
            activity["regardingobjectid"] = regarding;
            if (partyField != null)
            {
                // Parties are stored, in the given order, as an EntityCollection of activityparty
                // rows whose partyid references each party.
                activity[partyField] = new EntityCollection(parties.Select(party => new Entity("activityparty") { ["partyid"] = party }).ToList());
            }
            Guid id = org.Create(activity);
            // The pointer reuses the activity's id; the two rows sit in separate tables, so the
            // ids don't clash.
            Entity pointer = new Entity("activitypointer") { Id = id };
            pointer["activityid"] = id;
            pointer["activitytypecode"] = type;
            pointer["statecode"] = new OptionSetValue(1);
            pointer["actualend"] = end;
            pointer["regardingobjectid"] = regarding;
            org.Create(pointer);
        }

        public static Entity Read(InMemoryOrganization org, EntityReference record)
        {
            return org.Retrieve(record.LogicalName, record.Id, new ColumnSet(true));
        }

        public static string[] LogLines()
        {
            return File.Exists(LogPath) ? File.ReadAllLines(LogPath) : new string[0];
        }

        public static T Field<T>(object target, string name)
        {
            // Only fields visible on the object's runtime type are found, not private fields of
            // its base classes; a wrong name gives no FieldInfo and ends in a
            // NullReferenceException.
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }
    }
}
