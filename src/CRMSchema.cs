[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LeadPreferredContactMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Any = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Email = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Phone = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Fax = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Mail = 5,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LeadPriorityCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LeadSalesStageCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LeadState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Qualified = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Disqualified = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LetterPriorityCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Low = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Normal = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	High = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LetterState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Completed = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Canceled = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ListCreatedFromCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Account = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Contact = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Lead = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ListState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LookUpMappingLookUpSourceCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Source = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	System = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum LookUpMappingState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum MailMergeTemplateDocumentFormat
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	_2003 = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	_2007 = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum MailMergeTemplateMailMergeType
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Letter = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailMessage = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Envelope = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Labels = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Quotes = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Fax = 6,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum MailMergeTemplateState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum MetricState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OpportunityCloseState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Completed = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Canceled = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OpportunityOpportunityRatingCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Hot = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Warm = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Cold = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OpportunitySalesStageCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OpportunityState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Won = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Lost = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrderCloseState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Completed = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Canceled = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationCurrencyDisplayOption
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Currencysymbol = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Currencycode = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationCurrencyFormatCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	CurrencySymbol_123 = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	_123CurrencySymbol_ = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	CurrencySymbol_123_2 = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	_123CurrencySymbol__2 = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationDefaultRecurrenceEndRangeType
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoEndDate = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NumberofOccurrences = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EndByDate = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationFiscalPeriodFormatPeriod
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Quarter0 = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Q0 = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	P0 = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Month0 = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	M0 = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Semester0 = 6,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	MonthName = 7,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationFiscalYearFormatPrefix
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FY = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	UnknownLabel2 = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationFiscalYearFormatSuffix
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FY = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FiscalYear = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	UnknownLabel3 = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationFiscalYearFormatYear
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	YYYY = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	YY = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	GGYY = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationFullNameConventionCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	LastNameFirstName = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FirstName = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	LastNameFirstNameMiddleInitial = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FirstNameMiddleInitialLastName = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	LastNameFirstNameMiddleName = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FirstNameMiddleNameLastName = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	LastNamespaceFirstName = 6,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	LastNamenospaceFirstName = 7,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationISVIntegrationCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	None = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Web = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	OutlookWorkstationClient = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	WebOutlookWorkstationClient = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	OutlookLaptopClient = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	WebOutlookLaptopClient = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Outlook = 6,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	All = 7,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationNegativeFormatCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Brackets = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Dash = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DashplusSpace = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	TrailingDash = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	SpaceplusTrailingDash = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OrganizationReportScriptErrors
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NopreferenceforsendinganerrorreporttoMicrosoftaboutMicrosoftDynamicsCRM = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	AskmeforpermissiontosendanerrorreporttoMicrosoft = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	AutomaticallysendanerrorreporttoMicrosoftwithoutaskingmeforpermission = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NeversendanerrorreporttoMicrosoftaboutMicrosoftDynamicsCRM = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum OwnerMappingState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PhoneCallPriorityCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Low = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Normal = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	High = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PhoneCallState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Completed = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Canceled = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PickListMappingProcessCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Process = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Ignore = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Internal = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Unmapped = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PickListMappingState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PluginAssemblyIsolationMode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	None = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Sandbox = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PluginAssemblySourceType
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Database = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Disk = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Normal = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PostSource
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	AutoPost = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	ManualPost = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PostType
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Checkin = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Idea = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	News = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PrivateMessage = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Question = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Repost = 6,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Status = 7,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PriceLevelFreightTermsCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PriceLevelPaymentMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PriceLevelShippingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PriceLevelState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProcessSessionState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Incomplete = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Complete = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductPriceLevelPricingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	CurrencyAmount = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PercentofList = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PercentMarkupCurrentCost = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PercentMarginCurrentCost = 4,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PercentMarkupStandardCost = 5,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PercentMarginStandardCost = 6,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductPriceLevelQuantitySellingCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoControl = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Whole = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	WholeandFractional = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductPriceLevelRoundingOptionCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Endsin = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Multipleof = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductPriceLevelRoundingPolicyCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	None = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Up = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Down = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	ToNearest = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductProductTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	SalesInventory = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	MiscellaneousCharges = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Services = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FlatFees = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum ProductState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddress1_AddressTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddress1_ShippingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddress2_AddressTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddress2_ShippingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddressAddressTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	BillTo = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	ShipTo = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Primary = 3,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Other = 4,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddressFreightTermsCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FOB = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoCharge = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum PublisherAddressShippingMethodCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Default = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueEmailRouterAccessApproval
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Empty = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Approved = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PendingApproval = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Rejected = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueIncomingEmailDeliveryMethod
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	None = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailRouter = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	ForwardMailbox = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueIncomingEmailFilteringMethod
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Allemailmessages = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailmessagesinresponsetoCRMemail = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailmessagesfromCRMLeadsContactsandAccounts = 2,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailmessagesfromCRMrecordsthatareemailenabled = 3,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueItemObjectTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	QuickCampaign = 4406,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Appointment = 4201,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	CampaignActivity = 4402,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Email = 4202,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	CampaignResponse = 4401,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	RecurringAppointment = 4251,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Case = 112,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Activity = 4200,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	ServiceActivity = 4214,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Task = 4212,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Letter = 4207,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	PhoneCall = 4210,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Fax = 4204,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueItemState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueOutgoingEmailDeliveryMethod
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	None = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	EmailRouter = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueQueueTypeCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	DefaultValue = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QueueState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Active = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Inactive = 1,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QuoteCloseState
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Open = 0,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Completed = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	Canceled = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QuoteDetailShipTo_FreightTermsCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FOB = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoCharge = 2,
}

[System.Runtime.Serialization.DataContractAttribute()]
[System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
public enum QuoteFreightTermsCode
{
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	FOB = 1,
	
	[System.Runtime.Serialization.EnumMemberAttribute()]
	NoCharge = 2,
}
