/*
 * Same shape as ActivationDto for registrations: a signature string beside a registration payload,
 * both null until set and never checked against each other.
 */
namespace Talnelia.App.Licensing.DTO
{
    public class RegistrationDto
    {
        private string _signature;
        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        private UserRegistrationDto _registration;
        public UserRegistrationDto Registration
        {
            get { return _registration; }
            set { _registration = value; }
        }
    }
}
