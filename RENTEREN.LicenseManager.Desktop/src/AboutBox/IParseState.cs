/*
 * A parser state fed one byte at a time, exposing its parse result.
 */
using RENTEREN.LicenseManager.Desktop.Net.Parser;
using System;

namespace AboutBox {
	internal interface IParseState {
		ParseResult Result { get; }
		void Feed( Byte value, IRequestParser parser, IRequestMessage message );
	}
}
