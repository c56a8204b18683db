using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.DTO;
using Talnelia.Util;
using Xunit;

namespace Talnelia.Tests.Licensing
{
    public class LicenseValidationTests : IClassFixture<Loopback>
    {
        /// <summary>
        /// xunit builds this class anew for each test, so every test signs with a fresh 1024-bit
        /// key pair.
        /// </summary>
        private readonly RSACryptoServiceProvider _serviceKey = new RSACryptoServiceProvider(1024);

        /// <summary>An activation as the service signs it, for the machine data given</summary>
        private ActivationDto SignedActivation(LicenseCore core, string machineData)
        {
            var activation = new MachineActivationDto { ActivationId = 5, ProductId = 1, MachineData = machineData, LicenseKey = "ABCD" };
            // The signature covers the JSON that the core itself produces, so changing any field
            // after signing breaks it.
            byte[] json = Encoding.UTF8.GetBytes(core.SerializeToJson(activation));
            return new ActivationDto { Activation = activation, Signature = Convert.ToBase64String(_serviceKey.SignData(json, "SHA256")) };
        }

        private async Task<LicenseCore.LicenseStatus> Validate(ActivationDto onDisk)
        {
            // The core gets only the public half, which is enough to verify signatures but not to
            // make them.
            var core = new LicenseCore { PublicKey = _serviceKey.ToXmlString(false) };
            if (onDisk != null)
                Assert.True(core.SaveActivationDataToDisk(onDisk));
            else if (core.GetActivationFromDisk() != null)
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talnelia", "Licensing", "Activation.json"));
            return await core.LicenseValidationAsync(false, false);
        }

        [Fact]
        public async Task RefusesAMissingAlteredOrForeignActivation()
        {
            var core = new LicenseCore();
            Assert.Equal(LicenseCore.LicenseStatus.NotActivated, await Validate(null));

            var altered = SignedActivation(core, core.GetSystemData(LicenseCore.SystemInfoObjEnums.Hardware));
            // Changing ProductId after signing leaves the signature stale, and the core reports
            // this as invalid on disk.
            altered.Activation.ProductId = 2;
            Assert.Equal(LicenseCore.LicenseStatus.InvalidActivationOnDisk, await Validate(altered));

            // A valid signature over another machine's data fails the machine check instead.
            Assert.Equal(LicenseCore.LicenseStatus.InvalidActivationOnSystem, await Validate(SignedActivation(core, "another machine")));
            Assert.False(core.ValidRegistrationExistsOnDisk(_serviceKey.ToXmlString(false)));
        }

        [Fact]
        public void AStoredKeyIsReadBackThroughTheCipher()
        {
            // The key comes back upper-cased, and the last flag decides whether its dashes are
            // kept when it is read back.
            string stored = Text.Cipher("abcd-1234-z9", "vv", true, true);
            Assert.NotEqual("ABCD-1234-Z9", stored);
            Assert.Equal("ABCD-1234-Z9", Text.Cipher(stored, "vv", false, true));
            Assert.Equal("ABCD1234Z9", Text.Cipher(stored, "vv", false, false));
        }
    }
}
