/*
 * Pairs a signature string with a machine activation payload; both start null and nothing here
 * checks one against the other.
 */
namespace Talnelia.App.Licensing.DTO
{
    public class ActivationDto
    {
        private string _signature;
        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        private MachineActivationDto _activation;
        public MachineActivationDto Activation
        {
            get { return _activation; }
            set { _activation = value; }
        }
    }
}
