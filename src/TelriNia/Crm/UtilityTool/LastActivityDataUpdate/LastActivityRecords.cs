/*
 * Finds every activity of nine listed types whose statecode is 1 and stamps a short text and a
 * date onto the account, contact, lead, opportunity or incident records it concerns. Run opens the
 * organization proxy and calls ProcessTheRecords, which pages through activitypointer rows. For
 * each row it re-reads the activity under its own type with that type's party-list columns.
 * EntitiesForLastActivity then collects the target references and fills the shared text and date
 * through ref parameters, and UpdateEntityRecord writes them to each target whose statuscode is 1.
 * Outcomes and errors go to a log file, and Main starts a Windows Forms window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Crm.Sdk.Messages;

namespace TelriNia.Crm.UtilityTool.LastActivityDataUpdate
{
    #region Custom Exception Type
    /// <summary>
    /// Adds nothing beyond a constructor that passes its message to the base Exception.
    /// </summary>
    public class NoCurrentRegistrationException : Exception
    {
        public NoCurrentRegistrationException(string strMessage) : base(strMessage) 
        { 

        }

    }
    #endregion

    /// <summary>
    /// Every helper works through _serviceProxy, which Run assigns inside a using block, so the
    /// processing methods only work while that block is open; called without Run, the proxy is null
    /// and the resulting exception is caught and logged by ProcessTheRecords.
    /// </summary>
    public class LastActivityRecords
    {
        private static String sServerUrl = String.Empty;
        private static String sUserName = String.Empty;
        private static String sPassword = String.Empty;
        /// <summary>
        /// Counts every activity returned by the paged query, whether or not any record was
        /// updated; reset at the start of each ProcessTheRecords call.
        /// </summary>
        int totalActivities;
        /// <summary>
        /// Incremented only after a successful Update in UpdateEntityRecord, and doubles as the
        /// running row number written at the start of each success log line.
        /// </summary>
        int totalRecordUpdate;
        #region Main method
        /// <summary>
        /// Assigned by the using statement in Run and disposed when that block ends, so it is valid
        /// only for the duration of one Run call.
        /// </summary>
        private OrganizationServiceProxy _serviceProxy;
        /// <summary>
        /// Contains primary logic for the instance.
        /// </summary>
        /// <param name="serverConfig">Connection information.</param>
        /// <param name="promptforDelete">Whether to prompt before deleting.</param>
        public void Run(ServerConnection.Configuration serverConfig, bool promptforDelete)
        {
            // Organization service faults are rethrown unchanged; the using block still disposes
            // the proxy on the way out, and other exception types propagate without being caught
            // here.
            try
            {
                //  Obtain the target organization's Web proxy and client logic region. Use of a using statement ensures that the proxy is properly disposed
                using (_serviceProxy = ServerConnection.GetOrganizationProxy(serverConfig))
                {
                   
                    // Registers early-bound types with the proxy; the code below reads and writes
                    // late-bound Entity objects by attribute name.
                    _serviceProxy.EnableProxyTypes();

                    System.Console.WriteLine("******* Start processing....... *******");
                    // Called inside the using block so the proxy is still open for every retrieve
                    // and update it makes.
                    ProcessTheRecords();

                }




            }
            catch (FaultException<Microsoft.Xrm.Sdk.OrganizationServiceFault>)
            {
                throw;
            }
        }

        #endregion
       
        
        /// <summary>
        /// To find closed activities in CRM and update the records they concern
        /// </summary>
        public  void ProcessTheRecords()
        {
             EntityCollection retrieved = new EntityCollection();
             // Resetting here means a second call reports its own totals rather than adding to the
             // first.
             totalActivities = 0;
             totalRecordUpdate = 0;
            try
            {
                #region Retrieve Close activies
                // Page size per RetrieveMultiple call; with 12,000 matching activities the loop
                // fetches pages 1, 2 and 3 holding 5,000, 5,000 and 2,000 rows.
                int QueryCount = 5000;
                int iQueryCountPageNumber = 1;
                
                string activityTypeCode = string.Empty;
                string lastActivity= string.Empty;

                string[] _activityAttributes;
                string lastActivityDate = string.Empty;
                QueryExpression recordquery = new QueryExpression("activitypointer");
                // Only identity, type, dates and regarding object are read here; the party lists
                // are not requested, which is why each activity is fetched again by its own type
                // inside the loop.
                recordquery.ColumnSet = new ColumnSet("activitytypecode", "statecode", "activityid","modifiedon","actualend","createdon","regardingobjectid", "activityid");
                recordquery.Distinct = true;
                // Keeps only activities whose statecode is 1, the ones this class treats as
                // closed.
                recordquery.Criteria.AddCondition("statecode", ConditionOperator.Equal, 1);
                // These nine type codes are exactly the cases handled by the switch below.
                object[] activities = new object[] { "email", "appointment", "fax", "letter", "phonecall", "serviceappointment", "task", "campaignresponse", "recurringappointmentmaster" };
                recordquery.Criteria.AddCondition("activitytypecode", ConditionOperator.In, activities);
                // Ascending actualend means a record touched by several activities is written once
                // per activity, and the last write, from the latest-ending activity processed, is
                // what remains.
                recordquery.Orders.Add(new OrderExpression("actualend", OrderType.Ascending));
                recordquery.PageInfo = new PagingInfo();
                recordquery.PageInfo.Count = QueryCount;
                recordquery.PageInfo.PageNumber = iQueryCountPageNumber;
                // The first page is requested without a cookie; later pages reuse the cookie
                // returned by the previous page.
                recordquery.PageInfo.PagingCookie = null;

                List<EntityReference> _entityToUpdate = new List<EntityReference>();
                #endregion Retrieve Close activies

                // Leaves only through the break when MoreRecords is false, or through an
                // exception, which abandons the remaining pages and skips the summary line.
                while (true)
                {
                    // Any service failure here propagates to the catch at the end of the method,
                    // so one failed page stops the whole run.
                    retrieved = _serviceProxy.RetrieveMultiple(recordquery);

                    #region Update Record which are opened
                    if (retrieved.Entities != null)
                    {
                        foreach (Entity _activity in retrieved.Entities)
                        {
                            totalActivities = totalActivities + 1;
                            Guid _recordId = new Guid(_activity.Attributes["activityid"].ToString());
                            activityTypeCode = _activity.Attributes["activitytypecode"].ToString();
                            Entity entityWithLastActivity = null;
                            switch (activityTypeCode)
                            {
                                #region Email Columns
                                // For an email the lists to, bcc and cc are read, so an email to
                                // two contacts with an account as regarding object yields three
                                // references.
                                case "email":

                                    // Email columns to, bcc, cc
                                    _activityAttributes = emailAttributes.Split(',');
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + emailAttributes);
                                    // lastActivity and lastActivityDate are passed by ref so the
                                    // callee can set the text and date that the update loop below
                                    // applies to every returned reference.
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion

                                #region Appointment Columns
                                case "appointment":
                                    // Appointment columns requiredattendees, optionalattendees
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + appointmentAttributes);
                                    _activityAttributes = appointmentAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion

                                #region Fax Columns
                                case "fax":
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + faxAttributes);
                                    _activityAttributes = faxAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);                                   
                                    break;
                                #endregion
                                #region Letter Columns
                                case "letter":
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + letterAttributes);
                                    _activityAttributes = letterAttributes.Split(',');
                                    _entityToUpdate =  EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion
                                #region Phonecall Columns
                                case "phonecall":
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + phoneCallAttributes);
                                    _activityAttributes = phoneCallAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion
                                #region Service Appointment Columns
                                case "serviceappointment":
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + serviceAppointmentAttributes);
                                    _activityAttributes = serviceAppointmentAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion
                                #region Task Columns
                                case "task":
                                    // No extra columns are requested for a task; taskAttributes is
                                    // an empty string, which splits into a single empty name that
                                    // no entity contains, so a task only contributes its regarding
                                    // object.
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon");
                                    _activityAttributes = taskAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion
                                #region Campiagn Response Columns
                                // Campaign responses use the from, customer and partner party
                                // lists rather than to or attendees.
                                case "campaignresponse":
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + campaignresponseAttributes);
                                    _activityAttributes = campaignresponseAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                #endregion
                                #region Reccuring Appointment master
                                case "recurringappointmentmaster":
                                    // Recurring appointment columns requiredattendees, optionalattendees
                                    entityWithLastActivity = GetEntityWithId(_recordId, activityTypeCode, "subject,statecode,modifiedon,regardingobjectid,actualend,createdon," + recurringappointmentmasterAttributes);
                                    _activityAttributes = recurringappointmentmasterAttributes.Split(',');
                                    _entityToUpdate = EntitiesForLastActivity(entityWithLastActivity, ref lastActivity, ref lastActivityDate, _activityAttributes);
                                    break;
                                    #endregion
                            }

                            #region If there are more than one person availeble than check for each and every entity if it needs to be change
                            // _entityToUpdate keeps its value from the previous row if the switch
                            // matches no case, so an unmatched type would re-update the previous
                            // activity's records with the previous text and date.
                            if (_entityToUpdate != null)
                            {
                                if (_entityToUpdate.Count > 0)
                                {
                                    // The list is not deduplicated, so a record named both as
                                    // regarding object and as a party is retrieved and updated
                                    // once per appearance.
                                    foreach (EntityReference _erToUpdate in _entityToUpdate)
                                    {
                                            // Each update catches and logs its own failures, so
                                            // one bad record does not stop the rest of the list or
                                            // the page.
                                            UpdateEntityRecord(_erToUpdate, lastActivity, lastActivityDate);
                                        

                                    }
                                }
                            }
                            #endregion

                        }

                        #endregion
                    }


                    // MoreRecords drives paging: the page number and the server's cookie must both
                    // advance together for the next RetrieveMultiple to continue where this page
                    // stopped.
                    if (retrieved.MoreRecords)
                    {
                        recordquery.PageInfo.PageNumber++;
                        recordquery.PageInfo.PagingCookie = retrieved.PagingCookie;

                    }
                    else
                    {
                        break;
                    }

                }

               
                // Printed only when all pages complete without an exception reaching the catch
                // below.
                Console.WriteLine("*** Total close activities :"+totalActivities+ " Total Records Update: "+ totalRecordUpdate+ " ***");
            }
            catch (Exception ex)
            {
                // Errors are logged with the leading 0 and Error fields that distinguish them from
                // numbered success rows in log.txt.
                WriteLog("0, Error," + ex.Message + ", Funcation: ProcessTheRecords");
            }
        }

        /// <summary>
        /// To get the activity details
        /// </summary>
        /// <param name="recordId">Record id</param>
        /// <param name="EntityName">Activity Name</param>
        /// <returns></returns>
        private Entity GetEntityWithId(Guid recordId, string EntityName)
        {
            try
            {

                return _serviceProxy.Retrieve(EntityName, recordId, new ColumnSet("statuscode", "po_lastactivity","po_lastactivitydate"));


            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Logs any failure, such as a column name not valid for the entity, and returns null, so
        /// callers must handle null rather than an exception.
        /// </summary>
        private Entity GetEntityWithId(Guid recordId, string EntityName, string attributes)
        {
            try
            {

                // The comma-separated list becomes the ColumnSet, so every name in it must exist
                // on the entity type passed in.
                return _serviceProxy.Retrieve(EntityName, recordId, new ColumnSet(attributes.Split(',')));


            }
            catch (Exception ex)
            {
                WriteLog("0, Error," + ex.Message + ", Funcation: GetEntityWithId");
                return null;
            }
        }



        /// <summary>
        /// Builds the target list and, through the ref parameters, the display text and date for
        /// one activity; a null entity yields an empty list and leaves both ref values as they
        /// were.
        /// </summary>
        private List<EntityReference> EntitiesForLastActivity(Entity entity, ref string lastActivity, ref string lastActivityDate, string[] attributes)
        {
            List<EntityReference> _entityToUpdate = new List<EntityReference>();
            try
            {
                EntityReference regObjectIdRecord = null;

                if (entity != null)
                {
                    #region all contact record regaring objs
                    if (entity.Attributes.Contains("regardingobjectid"))
                    {
                        // The regarding object is kept only when its logical name is one of the
                        // five types EntitiesAllow accepts.
                        regObjectIdRecord = (EntityReference)entity.Attributes["regardingobjectid"];
                        if (EntitiesAllow(regObjectIdRecord.LogicalName))
                        {
                            _entityToUpdate.Add(regObjectIdRecord);
                        }
                    }
                    #endregion all contact record regaring objs
                    #region entity with last activity
                    // The text starts from the activity's logical name with its first letter
                    // upper-cased, so a phone call with subject "Follow up" becomes "Phonecall:
                    // Follow up", and one with no subject becomes "Phonecall: ".
                    lastActivity = entity.LogicalName + ": ";
                    if (lastActivity.Length > 0)
                    {//To convert first char to upper case
                        lastActivity = char.ToUpper(lastActivity[0]) + lastActivity.Substring(1);
                    }
                    // For emails createdon is taken first as a fallback date; the actualend check
                    // that follows overrides it whenever actualend has a value.
                    if(entity.LogicalName =="email")
                    {
                        if (entity.Attributes.Contains("createdon") && entity.Attributes["createdon"] != null)
                            lastActivityDate = entity.Attributes["createdon"].ToString();
                    }
                  
                    if (entity.Attributes.Contains("actualend") && entity.Attributes["actualend"] != null)
                    {
                        // The date is kept as the DateTime's string form and parsed back in
                        // UpdateEntityRecord before being written.
                        lastActivityDate = entity.Attributes["actualend"].ToString();
                    }
                    
                    if (entity.Attributes.Contains("subject" ) && entity.Attributes["subject"]!=null)
                    {
                        lastActivity = lastActivity + entity.Attributes["subject"].ToString();
                    }
                    #endregion
                    #region Check all the attributes if they are present or not
                    // Each named attribute is treated as a party list; attributes missing from the
                    // retrieved entity are skipped.
                    for (int i = 0; i < attributes.Length; i++)
                    {
                        if (entity.Attributes.Contains(attributes[i]))
                        {
                            EntityCollection _partyList = (EntityCollection)entity.Attributes[attributes[i]];
                            foreach (Entity _entity in _partyList.Entities)
                            {
                                // Each element is an activity party, and only parties with a
                                // partyid reference of an allowed type are collected; parties
                                // without one are skipped.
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
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and the references gathered so far are still
                // returned, so the caller may update only part of the targets.
                WriteLog("0, Error," + ex.Message + ", Funcation: EntitiesForLastActivity");
            }
            return _entityToUpdate;
        }

        /// <summary>
        /// To get all attributes which are needed
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private List<EntityReference> EntitiesForLastActivity(Entity entity)
        {

            List<EntityReference> _entityToUpdate = new List<EntityReference>();
            string[] _activityAttributes;
            try
            {



                _activityAttributes = emailAttributes.Split(',');
                EntityReference regObjectIdRecord = null;

                #region all contact record regaring objs
                if (entity.Attributes.Contains("regardingobjectid"))
                {
                    regObjectIdRecord = (EntityReference)entity.Attributes["regardingobjectid"];
                    if (EntitiesAllow(regObjectIdRecord.LogicalName))
                    {
                        _entityToUpdate.Add(regObjectIdRecord);
                    }
                }
                #endregion all contact record regaring objs

                #region Check all the attributes if they are present or not
                for (int i = 0; i < _activityAttributes.Length; i++)
                {
                    if (entity.Attributes.Contains(_activityAttributes[i]))
                    {
                        EntityCollection _partyList = (EntityCollection)entity.Attributes[_activityAttributes[i]];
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
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _entityToUpdate;
        }

        /// <summary>
        /// Reads the target's current status, writes the text and date only when statuscode is 1,
        /// and logs one line per successful update.
        /// </summary>
        private void UpdateEntityRecord(EntityReference entityToUpdate, string lastActivity, string lastActivityDate)
        {

            try
            {
                string[] _fieldsToFetch = new string[3] { "statuscode", "po_lastactivity", "po_lastactivitydate" };
                int statuscode = 0;
                string entityNameRecord = entityToUpdate.Name;
                // Fetches the target fresh so the update carries only these three columns plus the
                // record id.
                Entity fetchedEntity = _serviceProxy.Retrieve(entityToUpdate.LogicalName, entityToUpdate.Id, new ColumnSet(_fieldsToFetch));
                if (fetchedEntity != null)
                {
                    if (fetchedEntity.Attributes.Contains("statuscode"))
                    {
                        // When statuscode is absent the local stays 0, so the record is skipped
                        // without an update.
                        statuscode = fetchedEntity.GetAttributeValue<OptionSetValue>("statuscode").Value;
                    }
                    if (statuscode == 1)
                    {

                        fetchedEntity.Attributes["po_lastactivity"] = lastActivity;
                        DateTime resultdate;
                        // If the string cannot be parsed, the date column keeps its current value
                        // while the text is still overwritten, and resultdate stays
                        // DateTime.MinValue, which is what the log line then shows.
                        if (DateTime.TryParse(lastActivityDate, out resultdate))
                        {
                            fetchedEntity.Attributes["po_lastactivitydate"] = resultdate;
                        }

                        _serviceProxy.Update(fetchedEntity);
                        totalRecordUpdate++;
                        // Success rows read: running count, entity type, the reference's name, the
                        // activity text and the parsed date, separated by commas.
                        WriteLog(totalRecordUpdate.ToString()+ " , " +fetchedEntity.LogicalName + " , " + entityNameRecord + " , " + lastActivity +" , "+resultdate);
                        }
                }
            }
            catch (Exception ex)
            {
                // The failing record's type and name are logged when known, so the run continues
                // with the next reference.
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

        public void WriteLog(string Message)
        {

            // Appends to log.txt beside the executing assembly, opening and closing the file on
            // every call so each line is flushed as soon as it is written.
            StreamWriter writer = new StreamWriter(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)+"\\log.txt",true);
            writer.WriteLine(Message);
            writer.Flush();
            writer.Close();
        }

        private bool EntitiesAllow(string entityName)
        {
            bool allow = false;
            // The match is exact and case-sensitive against five logical names; any other type,
            // such as a systemuser party, is excluded.
            if (entityName == "account" || entityName == "contact" || entityName == "lead" || entityName == "opportunity" || entityName == "incident")
                allow = true;
            return allow;
        }


        #region Field for the attributes
        /// <summary>
        /// Each attribute-list property returns a comma-separated list of party-list attribute
        /// names that ProcessTheRecords both appends to the column set and splits for
        /// EntitiesForLastActivity.
        /// </summary>
        private string emailAttributes
        {
            get
            {
                return "to,bcc,cc";
            }
        }

        private string phoneCallAttributes
        {
            get
            {
                return "to";
            }
        }

        private string appointmentAttributes
        {
            get
            {
                return "requiredattendees,optionalattendees";
            }
        }

        private string faxAttributes
        {
            get
            {
                return "to";
            }
        }

        private string letterAttributes
        {
            get
            {
                return "to,bcc,cc";
            }
        }

        private string serviceAppointmentAttributes
        {
            get
            {
                // Service appointments carry their targets in the customers party list.
                return "customers";
            }
        }

        private string taskAttributes
        {
            get
            {
                // Empty on purpose for tasks: nothing is appended to the column list for them, and
                // the single empty name from Split matches no attribute.
                return "";
            }
        }

        private string campaignresponseAttributes
        {
            get
            {
                return "from,customer,partner";
            }
        }

        private string recurringappointmentmasterAttributes
        {
            get
            {
                return "requiredattendees,optionalattendees";
            }
        }
        #endregion

        /// <summary>
        /// Standard Main() method used by most SDK samples.
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        public static void Main(string[] args)
        {

            // Enables visual styles and sets the text rendering default before the first window is
            // created, which Windows Forms requires.
            try
            {


                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                // The form, not Run, drives the work.
                System.Windows.Forms.Application.Run(new LastActivityProcess());

            }
            catch (Exception ex)
            {
                // Any exception escaping the form ends the application with only its message
                // written to the console.
                Console.WriteLine("The application terminated with an error.");
                Console.WriteLine(ex.Message);
            }
            finally
            {
            }
        }
    }
}
