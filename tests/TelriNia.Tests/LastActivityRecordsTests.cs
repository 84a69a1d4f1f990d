/*
 * Checks that ProcessTheRecords copies an activity's label and actual end onto the contacts,
 * opportunities and leads it reaches, through the regarding link and through activity parties, and
 * leaves a record with statuscode 2 alone. It also checks the log, which numbers each updated
 * record in the order it was handled.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xrm.Sdk;
using Stubs;
using TelriNia.Crm.UtilityTool.LastActivityDataUpdate;
using Xunit;

namespace TelriNia.Tests
{
    public class LastActivityRecordsTests
    {
        [Fact]
        public void ProcessTheRecordsUpdatesRecordsWhoseStatusCodeIsOne()
        {
            // Clears the log from earlier runs so the final assertion sees only this run's lines;
            // File.Delete does not throw when the file is absent.
            File.Delete(Crm.LogPath);
            InMemoryOrganization org = InMemoryOrganization.Create();
            EntityReference contact = Crm.Record(org, "contact", "Ann Lee", "statuscode", 1);
            EntityReference inactive = Crm.Record(org, "contact", "Bob Old", "statuscode", 2);
            EntityReference opportunity = Crm.Record(org, "opportunity", "Big deal", "statuscode", 1);
            EntityReference lead = Crm.Record(org, "lead", "New lead", "statuscode", 1);
            DateTime end = new DateTime(2024, 5, 2, 11, 0, 0);
            // The fax reaches the opportunity it concerns and, as "to" parties, both contacts;
            // only the active contact should be stamped.
            Crm.Activity(org, "fax", "Order form", end, opportunity, "to", contact, inactive);
            // Read first, as activities without an actual end sort first; the rows after it still count.
            Crm.Activity(org, "task", "Call back", null, lead);

            LastActivityRecords records = new LastActivityRecords();
            // Injects the in-memory organization, so the run works against the records created
            // above.
            Crm.SetField(records, "_serviceProxy", org);
            records.ProcessTheRecords();

            foreach (EntityReference updated in new[] { contact, opportunity })
            {
                Assert.Equal("Fax: Order form", Crm.Read(org, updated)["po_lastactivity"]);
                Assert.Equal(end, Crm.Read(org, updated)["po_lastactivitydate"]);
            }
            Assert.False(Crm.Read(org, inactive).Contains("po_lastactivity"));
            Assert.Equal("Task: Call back", Crm.Read(org, lead)["po_lastactivity"]);
            // Keeps the first three " , "-separated fields of each log line and drops the rest;
            // the lead, from the task read first, is numbered 1.
            Assert.Equal(new[] { "1 , lead , New lead", "2 , opportunity , Big deal", "3 , contact , Ann Lee" },
                Crm.LogLines().Select(line => string.Join(" , ", line.Split(new[] { " , " }, StringSplitOptions.None).Take(3))).ToArray());
        }
    }
}
