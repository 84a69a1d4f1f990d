/*
 * Connects to a Dynamics CRM organization from a WinForms window and fills the po_lastactivity
 * text and po_lastactivitydate fields on accounts, contacts, leads, opportunities and incidents
 * from their activities. Connect runs Connection, which builds serverConfig, then Run, which opens
 * the shared _serviceProxy and checks that account has po_lastactivity before showing the process
 * panel. Start Process checks a license when the pola_lastactivityconfiguration entity exists,
 * then hands ProcessTheRecords to a BackgroundWorker. That method pages through activitypointer
 * rows, loads each activity with its party lists, collects the regarding and party records of
 * allowed types and passes them to UpdateEntityRecord. Progress returns to the UI through
 * ReportProgress, and most steps append lines to log.txt beside the executable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System.Reflection;
using System.Runtime.Serialization.Json;
using Microsoft.Xrm.Sdk.Messages;
using System.ServiceModel;
using Microsoft.Xrm.Sdk.Metadata;
using System.Text.RegularExpressions;
using System.Text;
using System.Linq;
using Microsoft.Crm.Sdk.Messages;

using TelriNia.Xrm.PowerPack.Registration;
using Microsoft.Xrm.Sdk.Discovery;

namespace TelriNia.Crm.UtilityTool.LastActivityDataUpdate
{
    /// <summary>
    /// One form holds both the connection panel and the process panel; the two group boxes sit at
    /// almost the same spot and only one is visible at a time.
    /// </summary>
    public class LastActivityProcess : Form
    {
        /// <summary>
        /// Activities read in the current run across all pages; reset at the start of
        /// ProcessTheRecords and sent to the progress label as the first part of UserState.
        /// </summary>
        int totalActivities = 0;
        /// <summary>
        /// Connection values copied from the text boxes on each Connect click. They are static, so
        /// all instances of the form share them.
        /// </summary>
        private static string sServerUrl = string.Empty;
        private static string sUserName = string.Empty;
        private static string sPassword = string.Empty;
        /// <summary>
        /// Running count of records written by UpdateEntityRecord; each success log line starts
        /// with it, while error lines start with 0 or 1 instead.
        /// </summary>
        int totalRecordUpdate = 0;
        /// <summary>
        /// Worker for the current processing run, created on each Start Process click and disposed
        /// in bgw_RunWorkerCompleted. ProcessTheRecords polls its CancellationPending.
        /// </summary>
        BackgroundWorker _bckgroundWorker = null;

        /// <summary>
        /// Organization service shared by Run, the Start Process checks and the worker thread; null
        /// until Run succeeds.
        /// </summary>
        OrganizationServiceProxy _serviceProxy = null;
       
        private Button btnRun;
        private TextBox txtServerUrl;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private Button btnStartProcess;
        private GroupBox grpConnection;
        private System.Windows.Forms.Label lblPercentage;
        private Button btnConnectionClose;
        private Button btnProcessClose;
        private GroupBox grpProcess;
        private System.Windows.Forms.Label lblProgress;
        private ProgressBar pbProcess;
        private Button btnOpenFile;
        
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// Activities handled on the current page; together with totalRecords it gives the
        /// percentage. Reset to 0 whenever another page is requested.
        /// </summary>
        private int totalRecordCounter = 0;
        /// <summary>
        /// Connection settings built in Connection; Run builds the proxy from it and
        /// GetOrganizationDetails reuses its discovery URI and credentials.
        /// </summary>
        ServerConnection.Configuration serverConfig = null;
        /// <summary>
        /// Set on each Start Process click by IsPowerPack; RetrieveConfiguration reads stored
        /// activity settings only when it is true.
        /// </summary>
        private bool isPowerPack = false;
        private IContainer components = null;
        private string OrgnizationId = string.Empty;
        private string OrgnizationUniqueName = string.Empty;
        private System.Windows.Forms.Label lblProcessPer;
        private CheckBox chkActualEnd;
        private System.Windows.Forms.Label label4;
        private DateTimePicker dtpActualEnd;
        private PictureBox pictureBox1;
        private System.Windows.Forms.Label lblInitialMessage;

        /// <summary>
        /// Only builds the controls; no connection is opened until Connect is clicked.
        /// </summary>
        public LastActivityProcess()
        {
            InitializeComponent();
        }

        #region Connection
        /// <summary>
        /// Builds an online-federation configuration from the three text boxes, authenticates
        /// against the organization endpoint and, on success, stores the result in serverConfig and
        /// calls Run. It runs on the UI thread, so the window is blocked until authentication and
        /// Run finish. Exceptions from here or rethrown by Run land in one of the catches, which
        /// re-enable Connect, show the message and log a Connection Fail line.
        /// </summary>
        private void Connection()
        {
            try
            {
                sServerUrl = txtServerUrl.Text;
                sUserName = txtUserName.Text;
                sPassword = txtPassword.Text;
                // To generate Discovery Service URL
                string discoveryServiceUrl = sServerUrl;

                ServerConnection serverConnect = new ServerConnection();

                ServerConnection.Configuration config = new ServerConnection.Configuration();
                // The endpoint type is fixed, so whatever URL is entered, authentication takes the
                // online federation path.
                config.EndpointType = Microsoft.Xrm.Sdk.Client.AuthenticationProviderType.OnlineFederation;
                config.Credentials = serverConnect.GetUserLogonCredentials(ref config, sUserName, sPassword);

                config.OrganizationUri = new Uri(string.Format("{0}/XRMServices/2011/Organization.svc", sServerUrl));
                
                //Check for dynamics online
                if (sServerUrl.EndsWith(".dynamics.com"))
                {
                    string regexString = ".crm\\d*.dynamics.com";
                    Match match = System.Text.RegularExpressions.Regex.Match(sServerUrl, regexString);
                    if (match.Success)
                    {

                        discoveryServiceUrl = "https://disco" + match;
                    }
                    else
                    {
                        //defaut to crm.dynamics.com
                        discoveryServiceUrl = "https://disco.crm.dynamics.com";
                    }
                }

                // The discovery URI is used later only by GetOrganizationDetails, when the license
                // check runs.
                config.DiscoveryUri = new Uri(string.Format("{0}/XRMServices/2011/Discovery.svc", discoveryServiceUrl));

                IServiceManagement<IOrganizationService> orgServiceManagement = null;

                // The management object is created from the organization URI and kept in config
                // along with the credentials.
                orgServiceManagement = ServiceConfigurationFactory.CreateManagement<IOrganizationService>(config.OrganizationUri);

                config.OrganizationServiceManagement = orgServiceManagement;

                AuthenticationCredentials authCredentials = new AuthenticationCredentials();
                authCredentials.ClientCredentials = config.Credentials;

                /// Get the device credentials.
                config.DeviceCredentials = serverConnect.GetDeviceCredentials();
                // Device credentials travel as supporting credentials next to the user credentials
                // in a single Authenticate call.
                authCredentials.SupportingCredentials = new AuthenticationCredentials();
                authCredentials.SupportingCredentials.ClientCredentials = config.DeviceCredentials;

                // Authentication happens here, before any proxy exists; its token response is
                // copied into config only when one is returned.
                AuthenticationCredentials tokenCredentials = orgServiceManagement.Authenticate(authCredentials);

                /// Set the token response.
                if (tokenCredentials != null)
                {
                    if (tokenCredentials.SecurityTokenResponse != null)
                        config.OrganizationTokenResponse = tokenCredentials.SecurityTokenResponse;
                }

                // The start marker is logged only after authentication succeeded; failures are
                // logged by the catches instead.
                WriteLog("\n***--- Start of Application at " + DateTime.Now.ToString() + "  ---*** \n");

                /// Set the service configuration and credentials to make a connection to the service.
                serverConfig = config;
                // Run is called inside this try, so its failures reach the catches below.
                Run();
            }
            catch (FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault> fault)
            {
              
                // btnRun_Click disabled Connect; each catch enables it again so the user can
                // retry.
                btnRun.Enabled = true;
                if (fault.InnerException != null)
                 MessageBox.Show("Error: \n" + fault.Message + "\n" + fault.InnerException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show("Error: \n" + fault.Message + "\n" , "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                      
                // Connection errors are logged with a leading 1, while processing errors use 0.
                WriteLog("1, Error, , Connection Fail ," + fault.Message);
            }
            catch (TimeoutException tex)
            {
               
                btnRun.Enabled = true;
                if (tex.InnerException != null)
                    MessageBox.Show("Error: \n" + tex.Message + "\n" + tex.InnerException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show("Error: \n" + tex.Message + "\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
               
                WriteLog("1, Error, , Connection Fail ," + tex.Message);
            }
            catch (Exception ex)
            {
                btnRun.Enabled = true;
                if (ex.InnerException != null)
                    MessageBox.Show("Error: \n" + ex.Message + "\n" + ex.InnerException.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show("Error: \n" + ex.Message + "\n", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                WriteLog("1, Error, , Connection Fail ," + ex.Message);
            }
            finally
            {
            }

        }
        #endregion

        /// <summary>
        /// Opens the shared proxy, enables early-bound types and confirms the Last Activity fields
        /// exist by looking for po_lastactivity among the account attributes. If it is missing,
        /// Connect is enabled again, the connection panel stays shown and the proxy stays open.
        /// Otherwise the connection panel is hidden, the process panel is shown and Start Process
        /// is enabled.
        /// </summary>
        public void Run() 
        {
           
            try
            {
                //Create an Organization service proxy. It stays open for Start Process and is
                //disposed with the form.
                _serviceProxy = ServerConnection.GetOrganizationProxy(serverConfig);
                {
                    //This statement is required to enable early-bound type support.
                    _serviceProxy.EnableProxyTypes();

                    bool isLastActivityInstalled = false;
                    RetrieveEntityRequest retrieveEntityRequest = new RetrieveEntityRequest
                    {
                        EntityFilters = EntityFilters.Attributes,
                        LogicalName = "account"
                    };
                    RetrieveEntityResponse retrieveAccountEntityResponse =
                        (RetrieveEntityResponse)_serviceProxy.Execute(retrieveEntityRequest);
                    Microsoft.Xrm.Sdk.Metadata.EntityMetadata accountEntity = retrieveAccountEntityResponse.EntityMetadata;
                    // Only account metadata is checked here; the other entity types written later
                    // are not looked up.
                    if (accountEntity != null)
                    {
                        foreach (var attr in accountEntity.Attributes)
                        {
                            if (attr.LogicalName == "po_lastactivity")
                            {
                                isLastActivityInstalled = true;
                                break;
                            }
                        }
                    }
                    if (!isLastActivityInstalled)
                    {
                        MessageBox.Show("Last Activity solution is not installed in this org. Unable to continue.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        btnRun.Enabled = true;
                        return;
                    }
                    
                    // grpProcess.Update repaints the newly shown panel at once, because this code
                    // still runs inside the Connect click handler.
                    grpConnection.Visible = false;
                    grpProcess.Visible = true;
                    grpProcess.Update();

                    btnStartProcess.Enabled = true;
                }

            }
            catch (FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault>)
            {
                // Faults are rethrown to Connection, which shows and logs them; other exceptions
                // reach it unchanged.
                btnRun.Enabled = true;
                throw;
            }
        }

        #region ProcessTheRecords
        /// <summary>
        /// DoWork handler run on the worker thread. It builds one paged query over activitypointer
        /// rows with statecode 1 and the configured types, then for each row loads the typed
        /// activity, gets the records it touches from EntitiesForLastActivity and updates each with
        /// UpdateEntityRecord. Rows are read in ascending actualend order, so a record touched by
        /// several activities ends up with the text and date of the one processed last. Progress is
        /// reported once per activity.
        /// </summary>
        public void ProcessTheRecords(object sender, 
            System.ComponentModel.DoWorkEventArgs e)
        {
            
                
                
            EntityCollection _activityCollection = new EntityCollection();
            // Counters are reset per run because the form can start several runs one after
            // another.
            totalActivities = 0;
            totalRecordCounter = 0;
            totalRecordUpdate = 0;
            try
            {

                // 5000 rows per page; this also bounds totalRecordCounter, so totalRecordCounter *
                // 100 stays far below int overflow.
                int fetchCount = 5000;
                int pageNumber = 1;

                //Source entity logicalname.
                string entityLogicalName = "activitypointer";

                // Activity types come from stored settings or the default list; only their
                // LogicalName values are used, and blank ones are dropped.
                List<ActivityMetadata> activtiesConfig = RetrieveConfiguration(_serviceProxy);
                List<string> _activityTypeCode = new List<string>();

                foreach (ActivityMetadata _activity in activtiesConfig)
                {
                    if (!string.IsNullOrWhiteSpace(_activity.LogicalName))
                        _activityTypeCode.Add(_activity.LogicalName);
                }

                // lastActivity and lastActivityDate are filled by EntitiesForLastActivity through
                // ref and read by UpdateEntityRecord for the same activity.
                string activityTypeCode = string.Empty;
                string lastActivity = string.Empty;
                string lastActivityDate = string.Empty;

                string[] attributes;
                //Instantiate QueryExpression QEactivitypointer
                QueryExpression QEactivitypointer = new QueryExpression(entityLogicalName);

                //Set the properties of the QueryExpression
                QEactivitypointer.ColumnSet = new ColumnSet("activitytypecode","statecode", "activityid", "actualend", "regardingobjectid");
                QEactivitypointer.Distinct = true;
                //Add conditions to QueryExpression QEactivitypointe
                QEactivitypointer.Criteria.AddCondition("statecode", ConditionOperator.Equal, 1);
                // Restricts rows to the configured types, passed as an array of logical names such
                // as appointment, email and task.
                QEactivitypointer.Criteria.AddCondition("activitytypecode", ConditionOperator.In, _activityTypeCode.ToArray());
                if (chkActualEnd.Checked)
                {
                    // The date filter is sent as a date, compared on or after midnight of the
                    // picked day.
                    QEactivitypointer.Criteria.AddCondition("actualend", ConditionOperator.OnOrAfter, dtpActualEnd.Value.Date);
                }
                // Ascending actualend order matters because each UpdateEntityRecord overwrites the
                // two fields, so the update applied last to a record is the one that stays.
                QEactivitypointer.Orders.Add(new OrderExpression("actualend", OrderType.Ascending));

                // Set paging information in the Query
                QEactivitypointer.PageInfo = new PagingInfo();
                QEactivitypointer.PageInfo.Count = fetchCount;
                QEactivitypointer.PageInfo.PageNumber = pageNumber;
                QEactivitypointer.PageInfo.PagingCookie = null;
                // Asks for the total count so that the first page can size the progress
                // percentage.
                QEactivitypointer.PageInfo.ReturnTotalRecordCount = true;
                List<EntityReference> _entityToUpdate = new List<EntityReference>();
                int pageCounter = 0;
                int totalRecords = 0;

                while (true)
                {
                    // Each pass reads one page; PageNumber and PagingCookie are moved forward at
                    // the bottom of the loop before the next pass.
                    _activityCollection = _serviceProxy.RetrieveMultiple(QEactivitypointer);
                    // Only the first page's TotalRecordCount sets the divisor; later pages use the
                    // size of the page just read.
                    if (pageNumber == 1)
                    {
                        totalRecords = _activityCollection.TotalRecordCount;
                    }
                    pageCounter++;
                    if (_activityCollection.Entities != null)
                    {
                        // Each page logs its number and row count before its rows are processed.
                        WriteLog("Page: " + QEactivitypointer.PageInfo.PageNumber + " total records :" + _activityCollection.Entities.Count.ToString());

                        foreach (Entity _activity in _activityCollection.Entities)
                        {
                            // Close cancels the worker; the run stops before the next activity.
                            if (_bckgroundWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return;
                            }
                            // totalActivities keeps growing across pages while totalRecordCounter
                            // restarts on each page.
                            totalActivities++;
                            totalRecordCounter++;
                            // A missing activityid or activitytypecode makes the indexer throw,
                            // which ends the whole run through the catch below.
                            Guid recordId = new Guid(_activity.Attributes["activityid"].ToString());
                            activityTypeCode = _activity.Attributes["activitytypecode"].ToString();

                            Entity entity = null;
                            // Each known type fetches subject, statecode, regardingobjectid and
                            // actualend plus its own party-list columns, and sets attributes to
                            // those party names; serviceappointment, for example, adds customers.
                            // Task and any other type fetch only the base columns and use
                            // taskAttributes, which is empty; Split then yields one empty name
                            // that no entity contains, so only the regarding record is collected.
                            switch (activityTypeCode)
                            {
                                case "email":
                                    attributes = emailAttributes.Split(',');
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + emailAttributes);
                                    break;
                                case "appointment":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + appointmentAttributes);
                                    attributes = appointmentAttributes.Split(',');
                                    break;
                                case "fax":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + faxAttributes);
                                    attributes = faxAttributes.Split(',');
                                    break;
                                case "letter":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + letterAttributes);
                                    attributes = letterAttributes.Split(',');
                                    break;
                                case "phonecall":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + phoneCallAttributes);
                                    attributes = phoneCallAttributes.Split(',');
                                    break;
                                case "serviceappointment":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + serviceAppointmentAttributes);
                                    attributes = serviceAppointmentAttributes.Split(',');
                                    break;
                                case "task":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend");
                                    attributes = taskAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entity, ref lastActivity, ref lastActivityDate, attributes);
                                    break;
                                case "campaignresponse":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + campaignresponseAttributes);
                                    attributes = campaignresponseAttributes.Split(',');
                                    break;
                                case "recurringappointmentmaster":
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend," + recurringappointmentmasterAttributes);
                                    attributes = recurringappointmentmasterAttributes.Split(',');
                                    break;
                                default:
                                    entity = GetEntityWithId(recordId, activityTypeCode, "subject,statecode,regardingobjectid,actualend");
                                    attributes = taskAttributes.Split(',');
                                    break;
                            }

                            // A null entity from a failed retrieve yields an empty list, so
                            // nothing is updated for that activity.
                            _entityToUpdate = EntitiesForLastActivity(entity, ref lastActivity, ref lastActivityDate, attributes);

                            if (_entityToUpdate != null)
                            {
                                if (_entityToUpdate.Count > 0)
                                {
                                    foreach (EntityReference _erToUpdate in _entityToUpdate)
                                    {
                                        // Each target is updated on its own; UpdateEntityRecord
                                        // logs and swallows its own errors, so one failed record
                                        // does not stop the others.
                                        UpdateEntityRecord(_erToUpdate, lastActivity, lastActivityDate);
                                    }
                                }
                            }

                            // Integer percentage of the current page. Example: on a first page
                            // with TotalRecordCount 12000, the 3000th row gives 3000*100/12000 =
                            // 25. On the second page totalRecords is 5000, the first page's size,
                            // and the counter has restarted, so row 2500 reports 50. Values
                            // truncate, so 1*100/12000 reports 0.
                            int percentage = (totalRecordCounter * 100) / totalRecords;
                            // UserState is "activities so far,page number", which
                            // bgw_ProgressChanged splits on the comma.
                            _bckgroundWorker.ReportProgress(percentage, totalActivities + "," +
                                QEactivitypointer.PageInfo.PageNumber);

                        }
                    }
                    // MoreRecords decides whether another page is fetched; the cookie lets the
                    // service continue after the last returned row.
                    if (_activityCollection.MoreRecords)
                    {
                        // Increment the page number to retrieve the next page.
                        QEactivitypointer.PageInfo.PageNumber++;

                        // Set the paging cookie to the paging cookie returned from current results.
                        QEactivitypointer.PageInfo.PagingCookie = _activityCollection.PagingCookie;
                        totalRecords = _activityCollection.Entities.Count;
                        totalRecordCounter = 0;
                    }
                    else
                    {
                        // The last page ends the loop with break; finally then logs the end marker
                        // and the completed handler runs with no error.
                        _bckgroundWorker.CancelAsync();
                        break;
                    }
                }

            }
            catch (System.Exception ex)
            {

                string errMessage = ex.Message;
                if (ex.InnerException != null)
                {
                    // Any failure ends the whole run, and pages not yet read are skipped. The
                    // failure is passed on to the completed handler, which shows it.
                    WriteLog("0, Error," + ex.Message + "\n" + ex.InnerException.Message + "\n, Funcation: ProcessTheRecords");
                }
                else
                {
                    WriteLog("0, Error," + ex.Message + ", Funcation: ProcessTheRecords");
                }
                throw;
            }
            finally
            {
                // The finally also runs after a cancellation return, so the end marker is logged
                // for cancelled, failed and finished runs.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                WriteLog("\n***--- End of Process the records at " + System.DateTime.Now.ToString() + "  ---***");
            }
        }

        #endregion



        #region RetrieveConfiguration
        /// <summary>
        /// Retrieves the activity configuration, or the default one when none is stored.
        /// </summary>
        private List<ActivityMetadata> RetrieveConfiguration(IOrganizationService _service)
        {

            // Without the configuration entity the list stays empty and the default list below is
            // used.
            List<ActivityMetadata> activityMetadata = new List<ActivityMetadata>();
            if (isPowerPack)
            {
                QueryExpression query = new QueryExpression();
                query.EntityName = "pola_lastactivityconfiguration";
                // Newest records come first and the loop takes the first one with a non-null
                // pola_value, so the most recently created ActivityConfiguration record is the one
                // used.
                query.Orders.Add(new OrderExpression("createdon", OrderType.Descending));
                query.ColumnSet.AddColumns("pola_value", "pola_name");
                // An Or filter with a single condition acts as a plain equality test on pola_name.
                FilterExpression filter = new FilterExpression(LogicalOperator.Or);
                filter.AddCondition(new ConditionExpression("pola_name", ConditionOperator.Equal, "ActivityConfiguration"));
                query.Criteria.AddFilter(filter);
                EntityCollection results = _service.RetrieveMultiple(query);
                if (results != null)
                {
                    string jsonString = string.Empty;
                    foreach (Entity entity in results.Entities)
                    {
                        if (entity.Contains("pola_value") && entity.Attributes["pola_value"] != null)
                        {
                            jsonString = entity.Attributes["pola_value"].ToString();
                            activityMetadata = DeserializeActivityConfig(jsonString);
                            break;
                        }
                    }
                }
            }

            //If activityMetadata count is ZERO then return default activity configuration
            if(activityMetadata.Count==0)
                activityMetadata = DeserializeActivityConfig(GetDefaultActivityConfig());
            return activityMetadata;
        }

        #endregion

        #region GetEntityWithId
        /// <summary>
        /// Loads a record's statuscode and the two Last Activity fields; any failure returns null
        /// without a log line.
        /// </summary>
        private Entity GetEntityWithId(Guid recordId, string EntityName)
        {
            try
            {
                return _serviceProxy.Retrieve(EntityName, recordId, new ColumnSet("statuscode", "po_lastactivity", "po_lastactivitydate"));
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Loads the activity with comma-separated column names; e.g.
        /// "subject,statecode,regardingobjectid,actualend,to" becomes five columns.
        /// </summary>
        private Entity GetEntityWithId(Guid recordId, string EntityName, string attributes)
        {
            try
            {
                // Any retrieve failure, for example a deleted activity, is logged and yields null.
                // EntitiesForLastActivity then returns an empty list and the activity is skipped.
                return _serviceProxy.Retrieve(EntityName, recordId, new ColumnSet(attributes.Split(',')));
            }
            catch (Exception ex)
            {
                WriteLog("0, Error," + ex.Message + ", Funcation: GetEntityWithId");
                return null;
            }
        }

        /// <summary>
        /// Collects the records one activity updates and builds its display text. The regarding
        /// record is added first when its type passes EntitiesAllow, then each party in the listed
        /// party-list columns whose partyid type passes and that List.Contains does not already
        /// find. As side effects it sets lastActivity to the capitalised logical name, ": " and the
        /// subject, e.g. phonecall with subject Follow up gives "Phonecall: Follow up", and sets
        /// lastActivityDate to the actualend text when present.
        /// </summary>
        private List<EntityReference> EntitiesForLastActivity(Entity entity, ref string lastActivity, ref string lastActivityDate, string[] attributes)
        {
            List<EntityReference> _entityToUpdate = new List<EntityReference>();
            #region Email
            try
            {
                EntityReference _entityReference = null;
                // Null input, from a failed retrieve, returns the empty list and leaves both ref
                // strings unchanged.
                if (entity != null)
                {
                    if (entity.Attributes.Contains("regardingobjectid"))
                    {
                        // The cast needs regardingobjectid to hold an EntityReference; any other
                        // type throws, is logged by the catch, and the list collected so far is
                        // returned.
                        _entityReference = (EntityReference)entity.Attributes["regardingobjectid"];
                        
                        if (EntitiesAllow(_entityReference.LogicalName))
                        {
                            _entityToUpdate.Add(_entityReference);
                        }
                    }
                    lastActivity = entity.LogicalName + ": ";
                    if (lastActivity.Length > 0)
                    {
                        lastActivity = char.ToUpper(lastActivity[0]) + lastActivity.Substring(1);
                    }
                    if (entity.Attributes.Contains("actualend") && entity.Attributes["actualend"] != null)
                    {
                        // The date becomes text in the current culture and is parsed back with
                        // DateTime.TryParse in UpdateEntityRecord.
                        lastActivityDate = entity.Attributes["actualend"].ToString();
                    }
                    if (entity.Attributes.Contains("subject") && entity.Attributes["subject"] != null)
                    {
                        lastActivity = lastActivity + entity.Attributes["subject"].ToString();
                    }

                    for (int i = 0; i < attributes.Length; i++)
                    {
                        if (entity.Attributes.Contains(attributes[i]))
                        {
                            // Listed columns are read as party lists, an EntityCollection of
                            // activity parties, and each party's partyid names the record it
                            // points to.
                            EntityCollection _partyList = (EntityCollection)entity.Attributes[attributes[i]];

                            foreach (Entity _entity in _partyList.Entities)
                            {
                                if (_entity.Contains("partyid"))
                                {
                                    EntityReference entityRef = (EntityReference)_entity.Attributes["partyid"];
                                    if (EntitiesAllow(entityRef.LogicalName) && !_entityToUpdate.Contains(entityRef))
                                    {
                                        _entityToUpdate.Add(entityRef);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("0, Error," + ex.Message + ", Funcation: EntitiesForLastActivity");
                if (ex.InnerException != null)
                    WriteLog("0, Error," + ex.Message + "\n" + ex.InnerException.Message + ", Funcation: EntitiesForLastActivity");
                else
                    WriteLog("0, Error," + ex.Message + ", Funcation: EntitiesForLastActivity");
            }
            #endregion
            return _entityToUpdate;
        }

        #region EntitiesForLastActivity
        /// <summary>
        /// Variant that reads the email party columns to, bcc and cc, whatever the entity type. It
        /// does not check for a null entity and adds a party each time it appears, so a contact in
        /// both to and cc is listed twice; errors are rethrown instead of logged.
        /// </summary>
        private List<EntityReference> EntitiesForLastActivity(Entity entity)
        {

            
            List<EntityReference> _entityToUpdate = new List<EntityReference>();  
            #region Email
            try
            {
                string[] attributes = emailAttributes.Split(',');
                EntityReference _entityReference = null;
                if (entity.Attributes.Contains("regardingobjectid"))
                {
                    _entityReference = (EntityReference)entity.Attributes["regardingobjectid"];

                    if (EntitiesAllow(_entityReference.LogicalName))
                    {
                        _entityToUpdate.Add(_entityReference);
                    }
                }

                for (int i = 0; i < attributes.Length; i++)
                {
                    if (entity.Attributes.Contains(attributes[i]))
                    {
                        EntityCollection _partyList = (EntityCollection)entity.Attributes[attributes[i]];

                        foreach (Entity _entity in _partyList.Entities)
                        {
                            if (_entity.Contains("partyid"))
                            {
                                EntityReference entityRef = (EntityReference)_entity.Attributes["partyid"];
                                if (EntitiesAllow(entityRef.LogicalName))
                                {
                                    _entityToUpdate.Add(entityRef);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            #endregion
            return _entityToUpdate;
        }
        #endregion

        #region UpdateEntityRecord
        /// <summary>
        /// Reads the target's statecode, plus parentcustomerid for a contact, and only when
        /// statecode is 0 writes the truncated text and parsed date onto the retrieved entity and
        /// sends the update. Errors from retrieve or update are logged with the target's type and
        /// name and swallowed, so the run continues with the next target.
        /// </summary>
        private void UpdateEntityRecord(EntityReference entityToUpdate, string lastActivity, string lastActivityDate)
        {
            try
            {

                string[] attributes = null;
                if (entityToUpdate.LogicalName == "contact")
                {
                    attributes = new string[] { "parentcustomerid", "statecode", "po_lastactivity", "po_lastactivitydate" };
                }
                else
                {
                    attributes = new string[] { "statecode", "po_lastactivity", "po_lastactivitydate" };
                }
                int stateCode = 0;

                // Name comes from the EntityReference as returned in the regarding or party value
                // and is used only in log lines.
                string entityName = entityToUpdate.Name;
                Entity retrievedEntity = _serviceProxy.Retrieve(entityToUpdate.LogicalName, entityToUpdate.Id,
                    new ColumnSet(attributes));

                if (retrievedEntity != null)
                {
                    if (retrievedEntity.Attributes.Contains("statecode"))
                    {
                        // A record whose statecode was not returned keeps stateCode 0 and is
                        // treated as active.
                        stateCode = retrievedEntity.GetAttributeValue<OptionSetValue>("statecode").Value;
                    }

                    if (stateCode == 0)
                    {
                        // Text is cut to 100 characters; a 130-character value keeps its first
                        // 100.
                        if (lastActivity.Length > 100)
                            lastActivity = lastActivity.Substring(0, 100);

                        // The retrieved entity is sent back as a whole, so statecode and, for
                        // contacts, parentcustomerid go into the update alongside the two fields.
                        retrievedEntity.Attributes["po_lastactivity"] = lastActivity;
                        DateTime checkForDate;
                        // When parsing fails, the date field keeps its retrieved value and
                        // checkForDate is DateTime.MinValue, which TryParse assigns on failure.
                        if (DateTime.TryParse(lastActivityDate, out checkForDate))
                        {
                            retrievedEntity.Attributes["po_lastactivitydate"] = checkForDate;
                        }

                        _serviceProxy.Update(retrievedEntity);

                        // For a contact, the parent account or contact given in parentcustomerid
                        // is written with the same text and, when it was parsed, the date. The
                        // parent's own state is not read first.
                        if (entityToUpdate.LogicalName == "contact")
                        {
                            EntityReference parentCustomer = null;
                            if (retrievedEntity.Attributes.Contains("parentcustomerid") && retrievedEntity.Attributes["parentcustomerid"] != null)
                            {
                                parentCustomer = (EntityReference)retrievedEntity.Attributes["parentcustomerid"];
                                if (parentCustomer != null)
                                {
                                    Entity parentCustomerToUpdate = new Entity(parentCustomer.LogicalName);
                                    parentCustomerToUpdate.Id = parentCustomer.Id;
                                    parentCustomerToUpdate.Attributes["po_lastactivity"] = lastActivity;
                                    // MinValue marks a failed parse, so the parent gets a date
                                    // only when the contact did.
                                    if (checkForDate != DateTime.MinValue)
                                        parentCustomerToUpdate.Attributes["po_lastactivitydate"] = checkForDate;
                                    _serviceProxy.Update(parentCustomerToUpdate);
                                }
                            }
                        }

                        // Only written records are counted and logged; targets whose statecode is
                        // not 0 are skipped without a log line.
                        totalRecordUpdate++;
                        // Success line: count, entity type, name, text and date; an unparsed date
                        // appears as DateTime.MinValue.
                        WriteLog(totalRecordUpdate.ToString() + " , " + retrievedEntity.LogicalName + " , " + entityName + " , " + lastActivity +" , "+ checkForDate);
                    }
                }
                
            }
            catch (System.Exception ex)
            {
                if (entityToUpdate != null)
                {
                    WriteLog("0, Error," + ex.Message + "," + entityToUpdate.LogicalName + " , " + entityToUpdate.Name);
                }
                else
                {
                    WriteLog("0, Error," + ex.Message + ", Funcation: UpdateEntityRecord");
                }
            }
        }
        #endregion

        #region WriteLog
        /// <summary>
        /// Appends one line to log.txt in the folder of the running assembly, opening and closing
        /// the file on each call, so each message is flushed before the call returns. It is called
        /// from both the UI thread and the worker thread, and Open Log shows the same file.
        /// </summary>
        public void WriteLog(string Message)
        {

            StreamWriter w1 = new StreamWriter(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +"\\log.txt", true);
            w1.WriteLine(Message);
            w1.Flush();
            w1.Close();
           
        }
        #endregion

        /// <summary> 
        /// De-serializes a JSON string into a list of entities.
        /// </summary>
        /// <param name="jsonString">Required. string values retrieved from database.</param>
        private List<ActivityMetadata> DeserializeActivityConfig(string jsonString)
        {
            // The "as" cast gives null if ReadObject returns something other than the list type;
            // malformed JSON makes ReadObject throw.
            List<ActivityMetadata> activityConfigList = null;
            using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(jsonString)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<ActivityMetadata>));
                activityConfigList = serializer.ReadObject(ms) as List<ActivityMetadata>;
            }
            return activityConfigList;
        }

        /// <summary> 
        /// Serializes an instance of a custom type into a JSON string.
        /// </summary>
        /// <param name="t">Required. Instance of type T.</param>
        /// <return>Returns string.</return>
        public static string JsonSerializer<T>(T t)
        {
            // Writes t as JSON into memory, rewinds to the start and reads the bytes back as text.
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
            serializer.WriteObject(ms, t);
            ms.Position = 0;
            StreamReader reader = new StreamReader(ms);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// To get the default activity configuration
        /// </summary>
        /// <returns></returns>
        private string GetDefaultActivityConfig()
        {
                
            // Return all available activities
            return "[{\"display\":\"Appointment\",\"LogicalName\":\"appointment\",\"iconUrl\":\"/_imgs/ico_16_4201.gif\"},{\"display\":\"Campaign Response\",\"LogicalName\":\"campaignresponse\",\"iconUrl\":\"/_imgs/ico_16_4401.gif\"},{\"display\":\"Email\",\"LogicalName\":\"email\",\"iconUrl\":\"/_imgs/ico_16_4202.gif\"},{\"display\":\"Fax\",\"LogicalName\":\"fax\",\"iconUrl\":\"/_imgs/ico_16_4204.gif\"},{\"display\":\"Letter\",\"LogicalName\":\"letter\",\"iconUrl\":\"/_imgs/ico_16_4207.gif\"},{\"display\":\"Phone Call\",\"LogicalName\":\"phonecall\",\"iconUrl\":\"/_imgs/ico_16_4210.gif\"},{\"display\":\"Service Activity\",\"LogicalName\":\"serviceappointment\",\"iconUrl\":\"/_imgs/ico_16_4214.gif\"},{\"display\":\"Task\",\"LogicalName\":\"task\",\"iconUrl\":\"/_imgs/ico_16_4212.gif\"},{\"display\":\"Recurring Appointment\",\"LogicalName\":\"recurringappointmentmaster\",\"iconUrl\":\"/_imgs/ico_16_4251.gif\"}]";
        }

        /// <summary>
        /// Only account, contact, lead, opportunity and incident records receive Last Activity
        /// values; any other regarding or party type, such as systemuser, is ignored. The
        /// comparison is exact and case-sensitive.
        /// </summary>
        private bool EntitiesAllow(string entityName)
        {
            bool _allow = false;
            if (entityName == "account" || entityName == "contact" || entityName == "lead" || entityName == "opportunity" || entityName == "incident")
                _allow = true;

            return _allow;
        }

        #region Attributes
        /// <summary>
        /// Party-list column names per activity type, comma-separated for Split; ProcessTheRecords
        /// appends them to the base columns and EntitiesForLastActivity walks them.
        /// </summary>
        string emailAttributes
        {
            get
            {
               return "to,bcc,cc";
            }
        }

        string phoneCallAttributes
        { 
            get
            {
                return "to";
            }
        }

        string appointmentAttributes
        {
            get
            {
                return "requiredattendees,optionalattendees";
            }
        }

        string faxAttributes
        {
            get
            {
                 return "to";
            }
        }

        string letterAttributes
        {
            get
            {
                return "to,bcc,cc";
            }
        }

        string serviceAppointmentAttributes
        {
            get
            {
                return "customers";
            }
        }

        /// <summary>
        /// Also used by the default switch case for types without their own property.
        /// </summary>
        string taskAttributes
        {
            get
            {
                return "";
            }
        }

        string campaignresponseAttributes
        {
            get
            {
                return "from,customer,partner";
            }
        }

        string recurringappointmentmasterAttributes
        {
            get
            {
                return "requiredattendees,optionalattendees";
            }
        }
 #endregion

        #region Controller Code

        /// <summary>
        /// Connect click: after validation it disables Connect and runs the whole connection
        /// synchronously under a wait cursor; Connection and Run enable the button again on
        /// failure.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            if (ValidateForm())
            {
                btnRun.Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                Connection();
                Cursor.Current = Cursors.Default;
            }
        }

        private bool ValidateForm()
        {
            bool valid = true;

            if (string.IsNullOrEmpty(txtServerUrl.Text))
            {
                valid = false;
                MessageBox.Show("Server URL is required.");
                return valid;
            }
            else if (!txtServerUrl.Text.Contains("https://") && !txtServerUrl.Text.Contains("http://"))
            {
                valid = false;
                MessageBox.Show("Enter correct server url.");
                return valid;
            }

            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                valid = false;
                MessageBox.Show("User name is required.");
                return valid;
            }

            if (string.IsNullOrEmpty(txtPassword.Text))
            {
                valid = false;
                MessageBox.Show("Password is required.");
                return valid;
            }

            return valid;
        }

        /// <summary>
        /// Start Process click. When the pola_lastactivityconfiguration entity exists, it first
        /// identifies the organization through WhoAmI and discovery, then requires a confirmed
        /// license from the License configuration record; failures throw to the catches, which show
        /// and log the message without starting a run. Otherwise, or after a valid license, it
        /// resets the progress labels and starts a new BackgroundWorker running ProcessTheRecords.
        /// </summary>
        private void btnStartProcess_Click(object sender, EventArgs e)
        {
            // Evaluated before the try, so RetrieveConfiguration in the worker sees the value from
            // this click.
            isPowerPack = IsPowerPack();
            try
            {
                

                if (isPowerPack)
                {
                    //Get current org id
                    Guid orgId = ((WhoAmIResponse)_serviceProxy.Execute(new WhoAmIRequest())).OrganizationId;

                    lblInitialMessage.Visible = true;
                    lblInitialMessage.Text = "Retrieving Organization details..";
                    // Refresh repaints the label at once, since the calls that follow block the UI
                    // thread.
                    lblInitialMessage.Refresh();
                    //Get Organization details
                    OrganizationDetail org = GetOrganizationDetails(orgId);
                    // Throwing here skips the license check and the worker start. The catch below
                    // shows and logs the message.
                    if (org == null)
                        throw new Exception("Unable to retrieve Organization Details");

                    lblInitialMessage.Text = "Checking Power Last Activity License for Your Organization..";
                    lblInitialMessage.Refresh();
                    ConfigEntityInfo configInfo = new ConfigEntityInfo
                                                {
                                                    EntityName = "pola_lastactivityconfiguration",
                                                    NameField = "pola_name",
                                                    ValueField = "pola_value",
                                                    NameFieldValue = "License"
                                                };

                    //Check Power Lat Activity License

                    bool isValidLicense = false;
                    // Default text kept when no License record or no pola_value exists, or when
                    // LicenseKeyStatus throws.
                    string message = "Power Last Activity Not Register Yet.";


                    EntityCollection licenseKeyValue = checkConfig(configInfo, _serviceProxy);
                    if (licenseKeyValue.Entities.Count > 0)
                    {
                        lblInitialMessage.Text = "Validating License of Power Last Activity..";
                        lblInitialMessage.Refresh();
                        // Only the first License record is checked.
                        if (licenseKeyValue[0].Contains(configInfo.ValueField))
                        {
                            try
                            {
                                // The license is accepted only when CurrentRegistrationConfirmed
                                // is true; StatusMessage becomes the text shown in both cases.
                                var regInfo = new LicenseKeyStatus(configInfo, "LA", org.OrganizationId, org.UniqueName, _serviceProxy);
                                if (regInfo.CurrentRegistrationConfirmed)
                                    isValidLicense = true;
                                message = regInfo.StatusMessage;
                            }
                            catch (Exception ex)
                            {
                                // An exception here only changes the label; isValidLicense stays
                                // false, so the label is then overwritten with message and the run
                                // is refused.
                                lblInitialMessage.Text = ex.Message;
                            }
                        }
                    }
 
                    if (!isValidLicense)
                    {
                        lblInitialMessage.Text = message;
                        lblInitialMessage.Refresh();
                        throw new Exception(message);
                    }
                    lblInitialMessage.Text = "License is valid..";
                    lblInitialMessage.Refresh();
                    
                }
                
                lblInitialMessage.Text = "";
                lblInitialMessage.Refresh();
                
                // Start Process stays disabled until bgw_RunWorkerCompleted enables it, so a
                // second click cannot start another run over _bckgroundWorker.
                btnStartProcess.Enabled = false;
                lblProgress.Text = string.Format("Process is in progress please wait....");
                lblPercentage.Text = string.Format("0% Completed");
                lblProcessPer.Text = string.Format("Total records process: 0.");
               
                lblProgress.Visible = true;
                lblPercentage.Visible = true;
                lblProcessPer.Visible = true;
               
                
                Cursor.Current = Cursors.WaitCursor;
                // A new worker per run; the handlers are attached before RunWorkerAsync so no
                // progress report or completion is missed.
                _bckgroundWorker = new BackgroundWorker();
                _bckgroundWorker.DoWork += new DoWorkEventHandler(ProcessTheRecords);
                _bckgroundWorker.ProgressChanged += new ProgressChangedEventHandler(bgw_ProgressChanged);
                _bckgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
                // Cancellation must be enabled for the Close button's CancelAsync, and progress
                // reporting for ReportProgress, which throws otherwise.
                _bckgroundWorker.WorkerSupportsCancellation = true;
                _bckgroundWorker.WorkerReportsProgress = true;
                _bckgroundWorker.RunWorkerAsync();
                
                // RunWorkerAsync returns at once, so the default cursor comes back while the run
                // continues.
                Cursor.Current = Cursors.Default;
            }catch(NoCurrentRegistrationException nreEx)
            {
                // A registration exception gets a message box; other failures are shown in
                // lblInitialMessage.
                MessageBox.Show(nreEx.Message);
                WriteLog("1, Error, , Registration Issue ," + nreEx.Message); 
            }
            catch (Exception ex)
            {
                lblInitialMessage.Visible = true;
                lblInitialMessage.Text = ex.Message;
                WriteLog("1, Error," + ex.Message);
            }
        }

        /// <summary>
        /// Opens a discovery proxy with the stored discovery URI and credentials, lists the user's
        /// organizations and returns the first whose id equals orgId, or null when none matches;
        /// the proxy is disposed on exit.
        /// </summary>
        private OrganizationDetail GetOrganizationDetails(Guid orgId)
        {
            OrganizationDetail org = null;

           
            // Discovery of Organizations
            using (DiscoveryServiceProxy _discoverySvc = new DiscoveryServiceProxy(serverConfig.DiscoveryUri, serverConfig.HomeRealmUri, serverConfig.Credentials, serverConfig.DeviceCredentials))
            {

                OrganizationDetailCollection orgs = DiscoverOrganizations(_discoverySvc);
                foreach (var orgDetail in orgs)
                {
                    if (orgDetail.OrganizationId.Equals(orgId))
                    {
                        org = orgDetail;
                        break;
                    }
                }
            }                

            return org;
        }

        /// <summary>
        /// Sends one RetrieveOrganizations request; a null service throws ArgumentNullException
        /// before any call.
        /// </summary>
        public OrganizationDetailCollection DiscoverOrganizations(IDiscoveryService service)
        {
            if (service == null) throw new ArgumentNullException("service");
            RetrieveOrganizationsRequest orgRequest = new RetrieveOrganizationsRequest();
            RetrieveOrganizationsResponse orgResponse = (RetrieveOrganizationsResponse)service.Execute(orgRequest);

            return orgResponse.Details;
        }

        /// <summary>
        /// Reads all columns of the records of configInfo.EntityName whose name field equals
        /// NameFieldValue, e.g. pola_name = License; the caller checks the count.
        /// </summary>
        private EntityCollection checkConfig(ConfigEntityInfo configInfo, IOrganizationService service)
        {
            // Set up some filter criteria.
            ConditionExpression nameCondition = new ConditionExpression();
            nameCondition.AttributeName = configInfo.NameField;
            nameCondition.Operator = ConditionOperator.Equal;
            nameCondition.Values.Add(configInfo.NameFieldValue);

            FilterExpression nameFilter = new FilterExpression();
            nameFilter.Conditions.Add(nameCondition);

            QueryExpression configQuery = new QueryExpression(configInfo.EntityName);
            // ColumnSet(true) already selects all columns; the next line sets the same flag again.
            configQuery.ColumnSet = new ColumnSet(true);
            configQuery.ColumnSet.AllColumns = true;
            configQuery.Criteria.AddFilter(nameFilter);

            return service.RetrieveMultiple(configQuery);
        }

        /// <summary>
        /// Probes metadata for configInfo.EntityName; any exception, whether the entity is missing
        /// or the call fails, yields false.
        /// </summary>
        private bool entityExists(ConfigEntityInfo configInfo, IOrganizationService service)
        {
            try
            {
                RetrieveEntityRequest entityRequest = new RetrieveEntityRequest
                {
                    EntityFilters = EntityFilters.Entity,
                    LogicalName = configInfo.EntityName
                };



                RetrieveEntityResponse entityResponse =
                    (RetrieveEntityResponse)service.Execute(entityRequest);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same probe for pola_lastactivityconfiguration on the shared proxy; true only when the
        /// metadata request succeeds, and a null proxy also gives false through the catch.
        /// </summary>
        public bool IsPowerPack()
        {
            bool isPowerPack = false;
            try
            {
                RetrieveEntityRequest retrieveEntityRequest = new RetrieveEntityRequest
                {
                    EntityFilters = EntityFilters.Entity,
                    LogicalName = "pola_lastactivityconfiguration"
                };

                _serviceProxy.Execute(retrieveEntityRequest);
                isPowerPack = true;
            }
            catch (Exception)
            {
                isPowerPack = false;
            }
            return isPowerPack;
        }

        private void btnProcessClose_Click(object sender, EventArgs e)
        {
            // Requests cancellation before the form is disposed. ProcessTheRecords checks for it
            // before each activity.
            if (_bckgroundWorker != null)
                _bckgroundWorker.CancelAsync();
            // Dispose closes the window and, through the override below, the service proxy, while
            // the worker stops only when it next checks CancellationPending.
            this.Dispose();
        }

        /// <summary>
        /// Runs on the UI thread. ProgressPercentage goes straight into the bar, whose range is the
        /// default 0 to 100; UserState "42,3" shows "Total records process: 42 of page 3."
        /// </summary>
        private void bgw_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            pbProcess.Value = e.ProgressPercentage;
            lblPercentage.Text = string.Format("{0}% Completed", e.ProgressPercentage);
            string[] userData = ((string)e.UserState).Split(',');
            lblProcessPer.Text = string.Format("Total records process: {0} of page {1}.", userData[0], userData[1] );
        }

        /// <summary>
        /// Runs when ProcessTheRecords ends, whether it reached the last page or stopped in its
        /// catch. The completed message is shown only for a run that did not fail.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Bar and percentage label are reset, Start Process and Open Log are enabled, and the
            // finished worker is disposed; the next click creates a fresh one.
            pbProcess.Value = 0;
            lblProgress.Text = e.Error == null ? string.Format("Process has been completed successfully.") : "Error: " + e.Error.Message;
            lblPercentage.Visible = false;
            btnStartProcess.Enabled = true;
            btnOpenFile.Enabled = true;
            _bckgroundWorker.Dispose();

        }

        private void btnConnectionClose_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Opens log.txt from the assembly folder through the shell, with the default program for
        /// .txt files.
        /// </summary>
        private void btnOpenFile_Click(object sender, EventArgs e)
        {
            Process.Start(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\log.txt");
        }

        /// <summary>
        /// The picker can be edited only while the box is ticked; ProcessTheRecords reads both when
        /// the run is under way.
        /// </summary>
        private void chkActualEnd_CheckedChanged(object sender, EventArgs e)
        {
            if(chkActualEnd.Checked)
                dtpActualEnd.Enabled = true;
            else
                dtpActualEnd.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Disposes the designer components and the shared proxy opened by Run, and only on
        /// explicit disposal, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (_serviceProxy != null))
            {
                _serviceProxy.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-built layout. grpConnection and grpProcess occupy nearly the same rectangle
        /// under the banner picture, with grpProcess hidden until Run swaps them; Start Process and
        /// Open Log start disabled, and the date picker stays disabled until the check box is
        /// ticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnRun = new System.Windows.Forms.Button();
            this.txtServerUrl = new System.Windows.Forms.TextBox();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnStartProcess = new System.Windows.Forms.Button();
            this.grpConnection = new System.Windows.Forms.GroupBox();
            this.btnConnectionClose = new System.Windows.Forms.Button();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.btnProcessClose = new System.Windows.Forms.Button();
            this.grpProcess = new System.Windows.Forms.GroupBox();
            this.chkActualEnd = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.dtpActualEnd = new System.Windows.Forms.DateTimePicker();
            this.lblProcessPer = new System.Windows.Forms.Label();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.lblProgress = new System.Windows.Forms.Label();
            this.pbProcess = new System.Windows.Forms.ProgressBar();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblInitialMessage = new System.Windows.Forms.Label();
            this.grpConnection.SuspendLayout();
            this.grpProcess.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnRun
            // 
            this.btnRun.Location = new System.Drawing.Point(100, 167);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(129, 35);
            this.btnRun.TabIndex = 0;
            this.btnRun.Text = "Connect";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Location = new System.Drawing.Point(92, 25);
            this.txtServerUrl.Name = "txtServerUrl";
            this.txtServerUrl.Size = new System.Drawing.Size(322, 20);
            this.txtServerUrl.TabIndex = 1;
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(92, 67);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(322, 20);
            this.txtUserName.TabIndex = 2;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(92, 109);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(322, 20);
            this.txtPassword.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Server URL";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "User Name";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 111);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Password";
            // 
            // btnStartProcess
            // 
            this.btnStartProcess.Enabled = false;
            this.btnStartProcess.Location = new System.Drawing.Point(21, 168);
            this.btnStartProcess.Name = "btnStartProcess";
            this.btnStartProcess.Size = new System.Drawing.Size(129, 35);
            this.btnStartProcess.TabIndex = 9;
            this.btnStartProcess.Text = "Start Process...";
            this.btnStartProcess.UseVisualStyleBackColor = true;
            this.btnStartProcess.Click += new System.EventHandler(this.btnStartProcess_Click);
            // 
            // grpConnection
            // 
            this.grpConnection.Controls.Add(this.btnConnectionClose);
            this.grpConnection.Controls.Add(this.txtServerUrl);
            this.grpConnection.Controls.Add(this.btnRun);
            this.grpConnection.Controls.Add(this.txtUserName);
            this.grpConnection.Controls.Add(this.txtPassword);
            this.grpConnection.Controls.Add(this.label3);
            this.grpConnection.Controls.Add(this.label1);
            this.grpConnection.Controls.Add(this.label2);
            this.grpConnection.Location = new System.Drawing.Point(5, 206);
            this.grpConnection.Name = "grpConnection";
            this.grpConnection.Size = new System.Drawing.Size(494, 222);
            this.grpConnection.TabIndex = 46;
            this.grpConnection.TabStop = false;
            // 
            // btnConnectionClose
            // 
            this.btnConnectionClose.Location = new System.Drawing.Point(275, 167);
            this.btnConnectionClose.Name = "btnConnectionClose";
            this.btnConnectionClose.Size = new System.Drawing.Size(129, 35);
            this.btnConnectionClose.TabIndex = 7;
            this.btnConnectionClose.Text = "Close";
            this.btnConnectionClose.UseVisualStyleBackColor = true;
            this.btnConnectionClose.Click += new System.EventHandler(this.btnConnectionClose_Click);
            // 
            // lblPercentage
            // 
            this.lblPercentage.AutoSize = true;
            this.lblPercentage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPercentage.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPercentage.Location = new System.Drawing.Point(320, 69);
            this.lblPercentage.Name = "lblPercentage";
            this.lblPercentage.Size = new System.Drawing.Size(86, 13);
            this.lblPercentage.TabIndex = 48;
            this.lblPercentage.Text = "0% Completed";
            this.lblPercentage.Visible = false;
            // 
            // btnProcessClose
            // 
            this.btnProcessClose.Location = new System.Drawing.Point(185, 168);
            this.btnProcessClose.Name = "btnProcessClose";
            this.btnProcessClose.Size = new System.Drawing.Size(129, 35);
            this.btnProcessClose.TabIndex = 49;
            this.btnProcessClose.Text = "Close";
            this.btnProcessClose.UseVisualStyleBackColor = true;
            this.btnProcessClose.Click += new System.EventHandler(this.btnProcessClose_Click);
            // 
            // grpProcess
            // 
            this.grpProcess.Controls.Add(this.lblInitialMessage);
            this.grpProcess.Controls.Add(this.chkActualEnd);
            this.grpProcess.Controls.Add(this.label4);
            this.grpProcess.Controls.Add(this.dtpActualEnd);
            this.grpProcess.Controls.Add(this.lblProcessPer);
            this.grpProcess.Controls.Add(this.btnOpenFile);
            this.grpProcess.Controls.Add(this.lblProgress);
            this.grpProcess.Controls.Add(this.pbProcess);
            this.grpProcess.Controls.Add(this.lblPercentage);
            this.grpProcess.Controls.Add(this.btnProcessClose);
            this.grpProcess.Controls.Add(this.btnStartProcess);
            this.grpProcess.Location = new System.Drawing.Point(3, 207);
            this.grpProcess.Name = "grpProcess";
            this.grpProcess.Size = new System.Drawing.Size(496, 222);
            this.grpProcess.TabIndex = 50;
            this.grpProcess.TabStop = false;
            this.grpProcess.Visible = false;
            // 
            // chkActualEnd
            // 
            this.chkActualEnd.AutoSize = true;
            this.chkActualEnd.Location = new System.Drawing.Point(49, 134);
            this.chkActualEnd.Name = "chkActualEnd";
            this.chkActualEnd.Size = new System.Drawing.Size(126, 17);
            this.chkActualEnd.TabIndex = 66;
            this.chkActualEnd.Text = "Use Actual End Date";
            this.chkActualEnd.UseVisualStyleBackColor = true;
            this.chkActualEnd.CheckedChanged += new System.EventHandler(this.chkActualEnd_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(207, 134);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 13);
            this.label4.TabIndex = 65;
            this.label4.Text = "Actual End Date:";
            // 
            // dtpActualEnd
            // 
            this.dtpActualEnd.AllowDrop = true;
            this.dtpActualEnd.CustomFormat = "";
            this.dtpActualEnd.Enabled = false;
            this.dtpActualEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpActualEnd.Location = new System.Drawing.Point(304, 130);
            this.dtpActualEnd.Name = "dtpActualEnd";
            this.dtpActualEnd.Size = new System.Drawing.Size(153, 20);
            this.dtpActualEnd.TabIndex = 64;
            // 
            // lblProcessPer
            // 
            this.lblProcessPer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProcessPer.Location = new System.Drawing.Point(35, 89);
            this.lblProcessPer.Name = "lblProcessPer";
            this.lblProcessPer.Size = new System.Drawing.Size(415, 13);
            this.lblProcessPer.TabIndex = 62;
            this.lblProcessPer.Text = "Total records process : 0";
            this.lblProcessPer.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblProcessPer.Visible = false;
            // 
            // btnOpenFile
            // 
            this.btnOpenFile.Enabled = false;
            this.btnOpenFile.Location = new System.Drawing.Point(351, 168);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(129, 35);
            this.btnOpenFile.TabIndex = 51;
            this.btnOpenFile.Text = "Open Log";
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProgress.Location = new System.Drawing.Point(80, 69);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(215, 13);
            this.lblProgress.TabIndex = 50;
            this.lblProgress.Text = "Process is in progress please wait....";
            this.lblProgress.Visible = false;
            // 
            // pbProcess
            // 
            this.pbProcess.Location = new System.Drawing.Point(37, 24);
            this.pbProcess.Name = "pbProcess";
            this.pbProcess.Size = new System.Drawing.Size(413, 23);
            this.pbProcess.TabIndex = 48;
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::TelriNia.Crm.UtilityTool.LastActivityDataUpdate.Properties.Resources.CRM2011Iamge;
            this.pictureBox1.Location = new System.Drawing.Point(5, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(494, 198);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 51;
            this.pictureBox1.TabStop = false;
            // 
            // lblInitialMessage
            // 
            this.lblInitialMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInitialMessage.Location = new System.Drawing.Point(34, 55);
            this.lblInitialMessage.Name = "lblInitialMessage";
            this.lblInitialMessage.Size = new System.Drawing.Size(415, 13);
            this.lblInitialMessage.TabIndex = 67;
            this.lblInitialMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblInitialMessage.Visible = false;
            // 
            // LastActivityProcess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(503, 431);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.grpProcess);
            this.Controls.Add(this.grpConnection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "LastActivityProcess";
            this.ShowIcon = false;
            this.Text = "Last Activity Process";
            this.grpConnection.ResumeLayout(false);
            this.grpConnection.PerformLayout();
            this.grpProcess.ResumeLayout(false);
            this.grpProcess.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        }
   
}
