/*
 * Reports an informational or error text, each tagged with a message ID.
 */
namespace AboutBox {
	internal interface IMessageNotifier {
		void Info( OperationMessages.MessageID id, string text );
		void Error( OperationMessages.MessageID id, string text );
	}
}
