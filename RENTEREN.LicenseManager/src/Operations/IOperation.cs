using System.Threading.Tasks;

namespace RENTEREN.LicenseManager.Operations
{
	internal interface IOperation
	{
		string				Message		{ get; }
		OperationResults	MessageID	{ get; }

		Task<bool> ExecuteAsync();
	}
}
