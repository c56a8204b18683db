/*
 * Flat carrier for one machine activation, shaped after the MachineActivation entity but adding a
 * product description, license key and custom data, and dropping ExpiryDate and the user
 * registrations. Every property is a plain field with no validation.
 */
namespace Talnelia.App.Licensing.DTO
{
    public class MachineActivationDto
    {
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        private int _activationId;
        public int ActivationId
        {
            get { return _activationId; }
            set { _activationId = value; }
        }

        private int _productId;
        public int ProductId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        /// <summary>
        /// Named LicenseId here, while the entity spells it LicenceId.
        /// </summary>
        private int _licenseId;
        public int LicenseId
        {
            get { return _licenseId; }
            set { _licenseId = value; }
        }

        private string _productDescription;
        public string ProductDescription
        {
            get { return _productDescription; }
            set { _productDescription = value; }
        }

        private string _machineData;
        public string MachineData
        {
            get { return _machineData; }
            set { _machineData = value; }
        }

        private string _machineOsVersion;
        public string MachineOsVersion
        {
            get { return _machineOsVersion; }
            set { _machineOsVersion = value; }
        }

        /// <summary>
        /// A string, unlike the entity's DateTime?; this class neither formats nor parses it, so
        /// the text is kept exactly as set.
        /// </summary>
        private string _activatedOn;
        public string ActivatedOn
        {
            get { return _activatedOn; }
            set { _activatedOn = value; }
        }

        private string _lastUpdatedOn;
        public string LastUpdatedOn
        {
            get { return _lastUpdatedOn; }
            set { _lastUpdatedOn = value; }
        }

        private string _customData;
        public string CustomData
        {
            get { return _customData; }
            set { _customData = value; }
        }

        private string _licenseKey;
        public string LicenseKey
        {
            get { return _licenseKey; }
            set { _licenseKey = value; }
        }
    }
}
