/*
 * Turns product key bytes into a license source. Each constructor passes its details and option
 * flag to the base class, then checks the key bytes, settles the product name and builds a
 * LicenseValidator from the details, key and option. The two-argument-less constructor takes both
 * flags from message-code lookups.
 */
namespace Interop
{
    internal sealed class ProductKeySource : LicenseSourceBase, IProductIdentity
    {
        private string productName;

        public ProductKeySource(ILicenseDetails details, byte[] keyData, string productName) : base(details, MessageCodes.GetValue(0x4e4) != 0)
        {
            this.Initialize(keyData, productName, MessageCodes.GetValue(0x4e8) != 0);
        }

        public ProductKeySource(ILicenseDetails details, byte[] keyData, string productName, bool option) : base(details, option)
        {
            this.Initialize(keyData, productName, option);
        }

        /// <summary>
        /// Left empty here; this class sets its validator in the private Initialize overload, which
        /// each constructor calls after the base constructor.
        /// </summary>
        protected override void Initialize(bool option)
        {
        }

        public string ProductName
        {
            get
            {
                return this.productName;
            }
        }

        private void Initialize(byte[] keyData, string productName, bool option)
        {
            // A null or zero-length key throws before any state is set.
            if ((keyData == null) || (ByteArrayLength.GetLength(keyData) == 0))
            {
                throw SingletonHolder73.CreateException(ErrorCodes.ValueFormatter.Format(IntegerBox.Box(0x1003)));
            }
            // A null or empty name falls back to the cached text.
            this.productName = string.IsNullOrEmpty(productName) ? CachedStringHolder.CachedText : productName;
            this.Validator = new LicenseValidator(this.Details, keyData, option);
        }
    }
}
