/*
 * Gives the log text for each OperationResults value the operations report. Entries with a {0}
 * placeholder are passed to string.Format with an activation ID. The server-connection and
 * write-filter entries have no placeholder and are used as they stand.
 */
using RENTEREN.LicenseManager.Operations;
using System.Collections.Generic;

namespace RENTEREN.LicenseManager.Operations
{
	internal static class OperationResultMessages
	{
		/// <summary>
		/// The operations read this through the indexer, which throws KeyNotFoundException for a
		/// missing key. A new OperationResults value therefore needs an entry here before any
		/// operation reports it. The map is keyed by enum value, so each key can appear only once.
		/// </summary>
		public static IDictionary<OperationResults, string> Message = new Dictionary<OperationResults, string>()
		{
			{ OperationResults.CheckActivationIdSuccess,	"Success to Check Activation ID : {0}"														},
			{ OperationResults.CheckActivationIdFail,		"Fail to Check Activation ID : {0}"															},
			{ OperationResults.SaveActivationIdSuccess,		"Success to Save Activation ID : {0}"														},
			{ OperationResults.SaveActivationIdFail,		"Fail to Save Activation ID : {0}"															},
			{ OperationResults.RemoveSavedActivationIdSuccess, "Success to Remove Activation ID : {0}"													},
			{ OperationResults.RemoveSavedActivationIdFail,  "Fail to Remove Activation ID : {0}"														},
			{ OperationResults.ActivationSuccess,			"Success to Activate. Activation ID : {0}"													},
			{ OperationResults.ActivationFail,				"Fail to Activate. Activation ID : {0}"														},
			{ OperationResults.DeactivationSucess,			"Success to Deactivate. Activation ID : {0}"												},
			{ OperationResults.DeactivationFail,			"Fail to Deactivate. Activation ID : {0}"													},
			{ OperationResults.ConnectLicenseServerSuccess,	"Success to connect with license server"													},
			{ OperationResults.ConnectLicenseServerFail,	"Fail to connect with license server"														},
			{ OperationResults.WriteFilterIsEnabled,		"Write filter is enabled"																},
			{ OperationResults.WriteFilterIsDisabled,		"Write filter is disabled"																}
		};
	}
}
