namespace App.Licensing
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using RENTEREN.LicenseManager.Licensing;
  using RENTEREN.LicenseManager.Licensing.DataTypes;
  using RENTEREN.LicenseManager.Licensing.Validation;

  internal sealed class FeatureLicense : ILicense
  {
    #region Private Member(s)

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ActivationID activationID;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DateTime? expiry;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DateTime? finalExpiry;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isPermanent;

    private readonly IList<IFeature> features = new List<IFeature>();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LicenseModel model;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LicenseName name;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PartNumber partNumber;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LicenseTier tier;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LicenseVersion version;
    #endregion

    public FeatureLicense(VelriVia.IFeature feature)
    {
      // Validations
      Validator.ThrowIfNull(feature, Resources.License_FeatureCannotBeNull);

      // The vendor string is read as comma-separated "key:value" pairs, so "a:1,b:2" gives a → 1,
      // b → 2. A pair without a colon throws IndexOutOfRangeException, a repeated key throws
      // ArgumentException, and text after a second colon is dropped.
      var dictionary = ((VelriVia.IExtendedLicensingAttributes)feature).VendorString.Split(',')
                                                              .Select(s => s.Split(':'))
                                                              .ToDictionary(
                                                                            s => s[0],
                                                                            s => s[1]);

      // Each required key is looked up by indexer, so a missing key throws KeyNotFoundException
      // and the license is not built.
      this.activationID = new ActivationID(dictionary[Resources.License_ActivationID]);

      // As long as you set your licenses to end exactly at the last day specified
      // (for example, Dec 31 23:59 the last day of 2112) then a license with "Dec 31, 2112" as the Final 
      // Expiration Date" will last until "Jan 1 23:59 2113" 
      // In Flexera the license will expire before Dec 31 at 23:59 2112. (for example on Dec 30 2112)
      // Flexera has a very strict handling of the expiration date, expiration date for a license always 
      // ended up being earlier on the last day.The way to get around it is to set "Dec 31 23:59 2112" 
      // as the date for licenses "Final Expiry Date" and the remaining days will be included.
      this.expiry = ((VelriVia.IExtendedLicensingAttributes)feature).Expiration;
      this.finalExpiry = feature.FinalExpiration;
      this.isPermanent = ((VelriVia.IExtendedLicensingAttributes)feature).IsPerpetual;
      this.partNumber = new PartNumber(dictionary[Resources.License_PartNumber]);
      this.model = new LicenseModel(dictionary[Resources.License_Model]);
      this.name = new LicenseName(dictionary[Resources.License_Name]);

      // The value holds a version and an optional tier separated by one space, for example "3 Pro"
      // gives version 3 and tier Pro, while "3" gives version 3 and tier None.
      var tierAndVersionSplit = dictionary[Resources.License_VersionAndTier].Split(' ');
      // int.Parse throws on a non-numeric version, so the version part is mandatory.
      this.version = new LicenseVersion(int.Parse(tierAndVersionSplit.ElementAtOrDefault(0)));

      // Any split count other than two, including extra spaces, falls back to LicenseTier.None
      // instead of failing.
      if (tierAndVersionSplit.Length == 2)
      {
        // Enum.TryParse is case-sensitive here and also accepts numeric text, so "2" maps to
        // whichever tier has that value.
        if (Enum.TryParse(tierAndVersionSplit.ElementAtOrDefault(1), out LicenseTier result))
          this.tier = result;
        else
          throw new ArgumentException(Resources.ConcreteLicense_CannotParseLicenseTier + tierAndVersionSplit.ElementAtOrDefault(1));
      }
      else
        this.tier = LicenseTier.None;
    }

    #region ILicense

    /// <inheritdoc />
    public ActivationID ActivationID => this.activationID;

    public DateTime? Expiry => this.expiry;

    public DateTime? FinalExpiry => this.finalExpiry;

    public bool IsPermanent => this.isPermanent;

    public LicenseModel Model => this.model;

    public LicenseName Name => this.name;

    public PartNumber PartNumber => this.partNumber;

    public LicenseTier Tier => this.tier;

    public LicenseVersion Version => this.version;

    public void AddFeature(IFeature feature)
    {
      // Validation
      Validator.ThrowIfNull(feature, Resources.License_FeatureCannotBeNull);

      this.features.Add(feature);
    }

    /// <summary>
    /// Two licenses are equal when their activation IDs match, whatever their features or dates
    /// are.
    /// </summary>
    public override bool Equals(object obj)
    {
      var result = false;

      if (obj is FeatureLicense other)
        result = this.ActivationID == other.ActivationID;

      return result;
    }

    /// <summary>
    /// Hashing on the activation ID alone keeps the hash consistent with Equals.
    /// </summary>
    public override int GetHashCode() => this.ActivationID.GetHashCode();

    /// <summary>
    /// Returns true only when a feature with this name has been added and reports itself activated;
    /// an unknown name or one FeatureName rejects gives false rather than an exception.
    /// </summary>
    public bool IsValid(string name)
    {
      // Default value
      var result = false;

      try
      {
        var featureName = new FeatureName(name);
        // Only the first feature with a matching name is checked, so a duplicate added later is
        // never consulted.
        var feature = this.features.FirstOrDefault(f => f.Name == featureName);

        if (feature != null)
          result = feature.IsActivated;
      }
      catch
      {
        result = false;
      }

      return result;
    }
    #endregion
  }
}
