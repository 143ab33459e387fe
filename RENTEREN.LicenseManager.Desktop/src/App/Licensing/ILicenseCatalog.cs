/*
 * A host status extended with a list of licenses and a list of part numbers.
 */
using AboutBox;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System.Collections.Generic;

namespace App.Licensing {
	internal interface ILicenseCatalog: IHostStatus {
		IEnumerable<ILicense> Licenses { get; }
		IEnumerable<PartNumber> PartNumbers { get; }
	}
}
