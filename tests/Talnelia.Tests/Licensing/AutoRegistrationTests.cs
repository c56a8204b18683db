using System.Drawing;
using System.Threading.Tasks;
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.Classes;
using Talnelia.App.Licensing.DTO;
using Xunit;

namespace Talnelia.Tests.Licensing
{
    /// <summary>
    /// The fixture starts the loopback service once for this class and sets XDG_CONFIG_HOME to a
    /// new empty folder, so the licence store starts empty.
    /// </summary>
    public class AutoRegistrationTests : IClassFixture<Loopback>
    {
        private static AutoRegistration Client(string address)
        {
            var core = new LicenseCore("RenumberingTool");
            // Binding the client to the given address lets ClosedAddress, where nothing in the
            // fixture listens, produce a real connection failure.
            core.Client = core.GetClient(address);
            return new AutoRegistration(core, "2", address, core.PublicKey, core.Client);
        }

        [Fact]
        public async Task ChecksTheConnection()
        {
            var connected = await Client(Loopback.Address).CheckConnectionAsync();
            Assert.Equal(("Connected to the licensing service.", Color.Black), (connected.Item1, connected.Item2));

            var failed = await Client(Loopback.ClosedAddress).CheckConnectionAsync();
            Assert.StartsWith("The connection to the licensing service failed", failed.Item1);
            Assert.Equal(Color.DarkRed, failed.Item2);
        }

        [Fact]
        public async Task TheServiceRefusesTheRegistration()
        {
            var registration = Client(Loopback.Address);
            // The status is set to NotRegistered first so the test can show that a refused
            // registration resets it to NotSet.
            registration.Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotRegistered;
            var refused = await registration.RegisterAsync(new UserRegistrationDto { LicenseKey = "ABCD" });
            Assert.Equal("The licensing service answered: Forbidden", refused.Item1);
            Assert.Equal(LicenseCore.LicenseStatus.NotSet, registration.Core.CurrentLicenseStatus);
        }

        [Fact]
        public async Task InitializingGivesTheStatusMessageFromDisk()
        {
            var registration = Client(Loopback.Address);
            // Validation runs first because the status message is expected to reflect what it
            // found in the empty store.
            await registration.Core.LicenseValidationAsync(false, false);
            await registration.InitializeCorePropertiesAsync();
            Assert.Equal("The product is not activated on this machine.", registration.StatusMessage);
        }
    }
}
