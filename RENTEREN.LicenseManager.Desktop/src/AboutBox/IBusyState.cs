/*
 * Exposes a single read-only flag telling whether an object is busy.
 */
namespace AboutBox {
	internal interface IBusyState {
		bool IsBusy { get; }
	}
}
