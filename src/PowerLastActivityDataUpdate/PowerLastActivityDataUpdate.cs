// PowerLastActivityDataUpdate
namespace PowerLastActivityDataUpdate
{
	#region Entities

	#region SdkMessageProcessingStepSupportedDeployment

	/// <summary>
	/// 'SdkMessageProcessingStepSupportedDeployment'.<br />
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(), System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
	public enum SdkMessageProcessingStepSupportedDeployment
	{
		#region Values
		
		/// <summary>
		/// 'ServerOnly'.<br />
		/// Server Only
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		ServerOnly = 0,
		
		/// <summary>
		/// 'MicrosoftDynamicsCRMClientforOutlookOnly'.<br />
		/// MSCRM Client for Outlook Only
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		MicrosoftDynamicsCRMClientforOutlookOnly = 1,
		
		/// <summary>
		/// 'Both'.<br />
		/// Server and MSCRM Client for Outlook
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		Both = 2,
		#endregion
	}
	#endregion
	#region SiteAddress1_ShippingMethodCode

	/// <summary>
	/// 'SiteAddress1_ShippingMethodCode'.<br />
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(), System.CodeDom.Compiler.GeneratedCode("CrmSvcUtil", "5.0.9690.2153")]
	public enum SiteAddress1_ShippingMethodCode
	{
		#region DefaultValue
		
		/// <summary>
		/// Under a data contract only members marked this way are sent by name, so any other number
		/// cast to this type cannot be serialized, and 1 is the only shipping value service
		/// contracts can carry.
		/// </summary>
		[System.Runtime.Serialization.EnumMemberAttribute()]
		DefaultValue = 1,
		#endregion
	}
	#endregion
	#endregion
}
