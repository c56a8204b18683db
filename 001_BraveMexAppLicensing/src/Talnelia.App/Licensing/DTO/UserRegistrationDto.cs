/*
 * Holds one user's registration record for a licensed product as a flat set of values: numeric
 * ids, the user's name, title and email, the machine user name, timing text and a license key.
 * Every property is a plain read/write pass-through to its private field, with no validation,
 * conversion or change notification, so any checking of these values falls to the code that fills
 * or reads the object.
 */
namespace Talnelia.App.Licensing.DTO
{
    /// <summary>
    /// The public parameterless constructor and settable properties let an instance be created
    /// empty and then filled one member at a time.
    /// </summary>
    public class UserRegistrationDto
    {
        /// <summary>
        /// The four id fields and the interval are ints that default to 0 when never set, so this
        /// class alone cannot tell a real 0 from an unassigned value.
        /// </summary>
        private int registrationId_field;

        private int activationId_field;

        private int licenseId_field;

        private int productId_field;

        /// <summary>
        /// The nine string fields start as null, not empty, until their setters run.
        /// </summary>
        private string firstName_field;

        private string lastName_field;

        private string title_field;

        private string email_field;

        private string machineUserName_field;

        /// <summary>
        /// The registration time and expiry date are kept as raw text; nothing here enforces a
        /// format, parses them or compares them.
        /// </summary>
        private string registrationTime_field;

        private string expiryDate_field;

        /// <summary>
        /// Interval is a bare number, and intervalBase_field is stored as separate text; the two
        /// are set independently, so one can change without the other.
        /// </summary>
        private int interval_field;

        private string intervalBase_field;

        private string licenseKey_field;

        /// <summary>
        /// Leaves every field at its default, 0 for the ints and null for the strings.
        /// </summary>
        public UserRegistrationDto()
        {
        }

        public int RegistrationId
        {
            get
            {
                return this.registrationId_field;
            }
            set
            {
                this.registrationId_field = value;
            }
        }

        public int ActivationId
        {
            get
            {
                return this.activationId_field;
            }
            set
            {
                this.activationId_field = value;
            }
        }

        public int LicenseId
        {
            get
            {
                return this.licenseId_field;
            }
            set
            {
                this.licenseId_field = value;
            }
        }

        public int ProductId
        {
            get
            {
                return this.productId_field;
            }
            set
            {
                this.productId_field = value;
            }
        }

        public string FirstName
        {
            get
            {
                return this.firstName_field;
            }
            set
            {
                this.firstName_field = value;
            }
        }

        public string LastName
        {
            get
            {
                return this.lastName_field;
            }
            set
            {
                this.lastName_field = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title_field;
            }
            set
            {
                this.title_field = value;
            }
        }

        public string Email
        {
            get
            {
                return this.email_field;
            }
            set
            {
                this.email_field = value;
            }
        }

        public string MachineUserName
        {
            get
            {
                return this.machineUserName_field;
            }
            set
            {
                this.machineUserName_field = value;
            }
        }

        public string RegistrationTime
        {
            get
            {
                return this.registrationTime_field;
            }
            set
            {
                this.registrationTime_field = value;
            }
        }

        /// <summary>
        /// Returns the stored text unchanged; an expiry date that was never set reads as null.
        /// </summary>
        public string ExpiryDate
        {
            get
            {
                return this.expiryDate_field;
            }
            set
            {
                this.expiryDate_field = value;
            }
        }

        public int Interval
        {
            get
            {
                return this.interval_field;
            }
            set
            {
                this.interval_field = value;
            }
        }

        public string IntervalBase
        {
            get
            {
                return this.intervalBase_field;
            }
            set
            {
                this.intervalBase_field = value;
            }
        }

        /// <summary>
        /// The key is stored and returned exactly as given, with no check on its length or content.
        /// </summary>
        public string LicenseKey
        {
            get
            {
                return this.licenseKey_field;
            }
            set
            {
                this.licenseKey_field = value;
            }
        }
    }
}
