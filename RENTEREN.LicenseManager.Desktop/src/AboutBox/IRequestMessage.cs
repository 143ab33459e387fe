using RENTEREN.LicenseManager.Desktop.Net.Licensing;
using System;

namespace AboutBox {
	/// <summary>
	/// A protocol request or response message with method, path, headers, status and body.
	/// </summary>
	internal interface IRequestMessage {
		Int32 Length { get; }
		Method RequestMethod { get; set; }
		ResourcePath Payload { get; set; }
		Int32 Id { get; }
		Int32 Count { get; }
		StatusCode ResponseStatus { get; }
		ReasonPhrase Header { get; }
		/// <summary>
		/// Returns the message body as bytes.
		/// </summary>
		Byte[] Body();
		HeaderValue Process( HeaderName name );
		void Receive( Byte[] data );
		void SetFlags( Byte first, Byte second );
		Boolean Validate( HeaderName name, HeaderValue value );
		void Respond( StatusCode status, ReasonPhrase reason );
		/// <summary>
		/// Produces the byte form of the message for sending.
		/// </summary>
		Byte[] Serialize();
	}
}
