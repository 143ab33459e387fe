/*
 * Parses byte data into a message, with a replaceable current parse state.
 */
using RENTEREN.LicenseManager.Desktop.Net.Parser;
using System;

namespace AboutBox {
	internal interface IRequestParser {
		void SetState( IParseState state );
		ParseResult Parse( IRequestMessage message, Byte[] data );
	}
}
