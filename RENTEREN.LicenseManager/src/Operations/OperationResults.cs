namespace RENTEREN.LicenseManager.Operations
{
	internal enum OperationResults
	{
		CheckActivationIdSuccess,
		CheckActivationIdFail,
		SaveActivationIdSuccess,
		SaveActivationIdFail,
		RemoveSavedActivationIdSuccess,
		RemoveSavedActivationIdFail,
		ActivationSuccess,
		ActivationFail,
		DeactivationSucess,
		DeactivationFail,
		ConnectLicenseServerSuccess,
		ConnectLicenseServerFail,
		WriteFilterIsEnabled,
		WriteFilterIsDisabled
	}
}
