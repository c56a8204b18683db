namespace Talnelia.App.Licensing
{
    public abstract class LicenseCoreBase
    {
        /// <summary>
        /// Status of the license on this machine; a license may be used only when it
        /// is NotRegistered (valid activation, registration pending) or IsRegisteredAndCurrent.
        /// </summary>
        public enum LicenseStatus
        {
            NotSet = 0,
            GettingLicenseDataFailed = 1,
            NotActivated = 2,
            InvalidActivationOnDisk = 3,
            NotRegistered = 4,
            InvalidActivationOnSystem = 5,
            InvalidRegistrationOnDisk = 6,
            IsRegisteredAndCurrent = 7,
            InvalidRegistrationOnSystem = 8,
            IsRegisteredButExpired = 9,
            IntervalCheckRequired = 10
        }
    }
}
