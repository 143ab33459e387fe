/*
 * A host status that also carries an envelope as a hex token.
 */
using AboutBox;

namespace App.Licensing {
	internal interface IHostResponse: IHostStatus {
		HexToken Envelope { get; }
	}
}
