/*
 * Bundles product name, version numbers, a public key and a License entity into one object; the
 * properties are independent and nothing here keeps them consistent with the entity's own Product.
 */
namespace Talnelia.App.Licensing.DTO
{
    using Talnelia.App.Licensing.Entities;

    public class LicenseDto
    {
        private string _productName;
        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        /// <summary>
        /// Non-nullable unlike Product.MajorVersion, so an unset version reads as 0.
        /// </summary>
        private int _majorVersion;
        public int MajorVersion
        {
            get { return _majorVersion; }
            set { _majorVersion = value; }
        }

        private int _minorVersion;
        public int MinorVersion
        {
            get { return _minorVersion; }
            set { _minorVersion = value; }
        }

        /// <summary>
        /// Holds the entity object itself, including its MachineActivations and Product navigation
        /// properties.
        /// </summary>
        private License _license;
        public License License
        {
            get { return _license; }
            set { _license = value; }
        }

        private string _publicKey;
        public string PublicKey
        {
            get { return _publicKey; }
            set { _publicKey = value; }
        }
    }
}
