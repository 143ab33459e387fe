/*
 * Declares an awaitable contract for handling one item of any reference type.
 */
using System.Threading.Tasks;

namespace AboutBox {
	internal interface IAsyncHandler<T> where T : class {
		Task HandleAsync( T item );
	}
}
