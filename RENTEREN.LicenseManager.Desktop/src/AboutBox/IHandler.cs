/*
 * Handles one item of any reference type synchronously, returning nothing.
 */
namespace AboutBox {
	internal interface IHandler<T> where T : class {
		void Handle( T item );
	}
}
