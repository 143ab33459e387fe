/*
 * Holds one partial-fulfillment flag, which can be cloned and turned into text that is empty while
 * the flag is off.
 */
using System;

namespace Interop {
	internal sealed class DesiredFeatureOptions : VelriVia.IDesiredFeatureOptions, ICloneable {
		bool partialFulfillment;
		internal DesiredFeatureOptions() { }

		public bool PartialFulfillment {
			get {
				return partialFulfillment;
			}
			set {
				this.partialFulfillment = value;
			}
		}

		public object Clone() {
			DesiredFeatureOptions clone = new DesiredFeatureOptions();
			// The new instance starts with the flag false; the helpers then receive it along with
			// a value taken from this one.
			LicenseVariant45.Assign(clone, SingletonHolder32.Extract(this));
			return clone;
		}

		public override string ToString() {
			// A set flag yields the formatted text of the boxed integer 1.
			return PartialFulfillment ? ErrorCodes.ValueFormatter.Format(IntegerBox.Create(1)) : string.Empty;
		}
	}
}
