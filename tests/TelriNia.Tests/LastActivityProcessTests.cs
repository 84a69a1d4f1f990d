using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Xrm.Sdk;
using Stubs;
using TelriNia.Crm.UtilityTool.LastActivityDataUpdate;
using Xunit;

namespace TelriNia.Tests
{
    public class LastActivityProcessTests
    {
        /// <summary>
        /// Each of the three dates has a time of day after midnight, which the date-filter test
        /// depends on.
        /// </summary>
        private static readonly DateTime January = new DateTime(2024, 1, 10, 9, 30, 0);
        private static readonly DateTime February = new DateTime(2024, 2, 10, 14, 0, 0);
        private static readonly DateTime March = new DateTime(2024, 3, 10, 16, 45, 0);

        public LastActivityProcessTests()
        {
            // xUnit makes a new instance for each test, so every test starts with no log file and
            // reads back only its own lines.
            File.Delete(Crm.LogPath);
        }

        /// <summary>
        /// Opens the form as Main does, puts the organisation where Run() puts the proxy, clicks
        /// Start Process and pumps the window's messages until the worker has completed.
        /// </summary>
        private static LastActivityProcess StartProcess(InMemoryOrganization org, Action<LastActivityProcess> before = null)
        {
            // With this context installed, the worker's progress and completion events are posted
            // to this thread, where Application.DoEvents below runs them.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            LastActivityProcess form = new LastActivityProcess();
            Crm.SetField(form, "_serviceProxy", org);
            before?.Invoke(form);
            typeof(LastActivityProcess).GetMethod("btnStartProcess_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
            DateTime deadline = DateTime.Now.AddSeconds(30);
            // The wait ends when the worker field is null, when Open File is enabled again, or
            // after 30 seconds, so a run that never finishes cannot hang the test.
            while (Crm.Field<BackgroundWorker>(form, "_bckgroundWorker") != null && !Crm.Field<Button>(form, "btnOpenFile").Enabled && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return form;
        }

        [Fact]
        public void StartProcessWritesEachRecordsLatestCompletedActivity()
        {
            InMemoryOrganization org = InMemoryOrganization.Create();
            EntityReference parent = Crm.Record(org, "account", "Parent Ltd", "statecode", 0);
            EntityReference account = Crm.Record(org, "account", "Contoso", "statecode", 0);
            EntityReference contact = Crm.Record(org, "contact", "Ann Lee", "statecode", 0, parent);
            EntityReference lead = Crm.Record(org, "lead", "New lead", "statecode", 0);
            EntityReference opportunity = Crm.Record(org, "opportunity", "Big deal", "statecode", 0);
            EntityReference incident = Crm.Record(org, "incident", "Broken", "statecode", 0);
            EntityReference closed = Crm.Record(org, "account", "Closed Co", "statecode", 1);
            EntityReference user = Crm.Record(org, "systemuser", "Sam", "statecode", 0);
            string longSubject = new string('x', 120);

            // One February email regarding the lead, sent to a contact, an opportunity, a closed
            // account and a user.
            Crm.Activity(org, "email", "Quote sent", February, lead, "to", contact, opportunity, closed, user);
            Crm.Activity(org, "phonecall", "First call", January, account, "to", contact);
            Crm.Activity(org, "task", longSubject, March, incident);
            // The appointment, a day after the email, is the account's latest activity and should
            // win over the January phone call.
            Crm.Activity(org, "appointment", "Review", February.AddDays(1), null, "requiredattendees", account);

            LastActivityProcess form = StartProcess(org);

            // The contact, its parent account (reached through parentcustomerid), the lead and the
            // opportunity all expect the email as their latest activity.
            foreach (EntityReference record in new[] { contact, parent, lead, opportunity })
            {
                Assert.Equal("Email: Quote sent", Crm.Read(org, record)["po_lastactivity"]);
                Assert.Equal(February, Crm.Read(org, record)["po_lastactivitydate"]);
            }
            Assert.Equal("Appointment: Review", Crm.Read(org, account)["po_lastactivity"]);
            // The 120-character subject with its "Task: " prefix is expected to be cut to its
            // first 100 characters.
            Assert.Equal(("Task: " + longSubject).Substring(0, 100), Crm.Read(org, incident)["po_lastactivity"]);
            Assert.Equal(March, Crm.Read(org, incident)["po_lastactivitydate"]);
            // The account with statecode 1 and the user are parties of the email, yet are expected
            // to stay without the field.
            Assert.False(Crm.Read(org, closed).Contains("po_lastactivity"));
            Assert.False(Crm.Read(org, user).Contains("po_lastactivity"));

            string[] log = Crm.LogLines();
            // Only lines starting with a number and " , " are kept, each cut to the number and
            // entity name; seven are expected in this order, with the contact listed twice.
            Assert.Equal(new[] { "1 , account", "2 , contact", "3 , lead", "4 , contact", "5 , opportunity", "6 , account", "7 , incident" },
                log.Where(line => Regex.IsMatch(line, "^[1-9][0-9]* , ")).Select(line => Regex.Match(line, "^[0-9]+ , [a-z]+").Value).ToArray());
            Assert.Contains(log, line => line.StartsWith("***--- End of Process the records at "));
            Assert.Equal("Process has been completed successfully.", Crm.Field<System.Windows.Forms.Label>(form, "lblProgress").Text);
            Assert.True(Crm.Field<Button>(form, "btnOpenFile").Enabled);
            form.Dispose();
        }

        [Fact]
        public void StartProcessFromActualEndDateSkipsEarlierActivities()
        {
            InMemoryOrganization org = InMemoryOrganization.Create();
            EntityReference account = Crm.Record(org, "account", "Contoso", "statecode", 0);
            EntityReference lead = Crm.Record(org, "lead", "New lead", "statecode", 0);
            Crm.Activity(org, "phonecall", "First call", January, account);
            Crm.Activity(org, "letter", "Brochure", February, lead);

            StartProcess(org, form =>
            {
                Crm.Field<CheckBox>(form, "chkActualEnd").Checked = true;
                Crm.Field<DateTimePicker>(form, "dtpActualEnd").Value = February.Date;
            }).Dispose();

            Assert.False(Crm.Read(org, account).Contains("po_lastactivity"));
            Assert.Equal("Letter: Brochure", Crm.Read(org, lead)["po_lastactivity"]);
        }

        [Fact]
        public void StartProcessReportsAFailedActivityQuery()
        {
            // The organisation stand-in faults on a query of an entity that holds no record.
            InMemoryOrganization org = InMemoryOrganization.Create();

            LastActivityProcess form = StartProcess(org);

            Assert.Equal("Error: Could not find an entity with name activitypointer.", Crm.Field<System.Windows.Forms.Label>(form, "lblProgress").Text);
            Assert.Contains(Crm.LogLines(), line => line.StartsWith("0, Error,Could not find an entity with name activitypointer."));
            form.Dispose();
        }

        [Fact]
        public void StartProcessWithPowerPackConfigurationStopsBeforeUpdating()
        {
            InMemoryOrganization org = InMemoryOrganization.Create();
            EntityReference account = Crm.Record(org, "account", "Contoso", "statecode", 0);
            Crm.Activity(org, "phonecall", "First call", January, account);
            Entity license = new Entity("pola_lastactivityconfiguration");
            license["pola_name"] = "License";
            license["pola_value"] = "any key";
            org.Create(license);

            LastActivityProcess form = StartProcess(org, started =>
                Crm.SetField(started, "serverConfig", new ServerConnection.Configuration { DiscoveryUri = new Uri("http://127.0.0.1:9/XRMServices/2011/Discovery.svc") }));

            Assert.False(Crm.Read(org, account).Contains("po_lastactivity"));
            Assert.Contains(Crm.LogLines(), line => line.StartsWith("1, Error,"));
            // After the licence error, Open File is expected to stay disabled.
            Assert.False(Crm.Field<Button>(form, "btnOpenFile").Enabled);
            form.Dispose();
        }
    }
}
