/*
 * Models a request or response message: method, resource path, version, status with reason,
 * headers and body, serializable to bytes.
 */
using RENTEREN.LicenseManager.Desktop.Net.Licensing;
using System;

namespace AboutBox {
	internal interface IRequestMessage {
		Int32 Length { get; }
		Method RequestMethod { get; set; }
		ResourcePath Path { get; set; }
		Int32 MajorVersion { get; }
		Int32 MinorVersion { get; }
		StatusCode ResponseStatus { get; }
		ReasonPhrase Reason { get; }
		Byte[] Body();
		HeaderValue GetHeader( HeaderName name );
		void SetBody( Byte[] data );
		/// <summary>
		/// The version is set from two bytes but read back as Int32 values.
		/// </summary>
		void SetVersion( Byte major, Byte minor );
		Boolean AddHeader( HeaderName name, HeaderValue value );
		void SetStatus( StatusCode status, ReasonPhrase reason );
		Byte[] Serialize();
	}
}
