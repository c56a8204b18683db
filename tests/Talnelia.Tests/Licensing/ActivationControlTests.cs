using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Talnelia.App.Controls;
using Xunit;

namespace Talnelia.Tests.Licensing
{
    public class ActivationControlTests : IClassFixture<Loopback>
    {
        private static TalneliaLicensingActivationCtrl Host(string address, params int[] requiredProductId)
        {
            var control = new TalneliaLicensingActivationCtrl { ApiAddress = address, RequiredProductId = requiredProductId };
            var form = new Form();
            form.Controls.Add(control);
            form.Show(); // loading connects
            // DoEvents processes the messages queued by showing the form before the control is
            // returned.
            System.Windows.Forms.Application.DoEvents();
            return control;
        }

        /// <summary>
        /// This searches nested controls too; Single throws when the name is missing or found
        /// twice.
        /// </summary>
        private static T Find<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        [Fact]
        public void ConnectsAtLoadAndRefusesATypedKey() => Loopback.OnUiThread(() =>
        {
            var control = Host(Loopback.Address);
            var result = Find<TextBox>(control, "resultBox");
            var key = Find<TextBox>(control, "licenseKeyInput");
            var activate = Find<Button>(control, "btnActivate");
            Assert.StartsWith("Connected to the licensing service", result.Text);
            Assert.True(key.Enabled);
            Assert.False(activate.Enabled); // an empty key can't be sent

            key.Text = "ABCD-1234";
            Assert.True(activate.Enabled);
            // ProcessCmdKey is protected, so it is called by reflection.
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new Message(), Keys.Return }); // Enter activates
            Assert.Equal("The license key is invalid.", result.Text);
            Assert.False(control.SuccessfullyRegisteredAtLeastOne);

            string file = Path.GetTempFileName();
            control.OutputCurrentStatusToFile(file);
            // The status file holds exactly the text shown in the result box.
            Assert.Equal(result.Text, File.ReadAllText(file));
        });

        [Fact]
        public void ShowsTheOneRequiredProductOrRefusesAnUnknownOne() => Loopback.OnUiThread(() =>
        {
            // The same address accepts required product 1 but reports product 2 as unknown.
            Assert.StartsWith("Connected to the licensing service", Find<TextBox>(Host(Loopback.Address, 1), "resultBox").Text);
            Assert.Equal("The product is not known to the licensing service.", Find<TextBox>(Host(Loopback.Address, 2), "resultBox").Text);
        });

        [Fact]
        public void AutoRegisterSendsTheKey() => Loopback.OnUiThread(() =>
        {
            var control = Host(Loopback.Address);
            control.AutoRegisterLicenseKey("WXYZ-9876");
            Assert.Equal("The license key is invalid.", Find<TextBox>(control, "resultBox").Text);
            Assert.True(Find<Button>(control, "btnActivate").Enabled); // after an error the key can be sent again
        });

        [Fact]
        public void AFailedConnectionOffersReconnect() => Loopback.OnUiThread(() =>
        {
            var control = Host(Loopback.ClosedAddress);
            var result = Find<TextBox>(control, "resultBox");
            var reconnect = Find<Button>(control, "btnCheckWebApi");
            Assert.StartsWith("The connection to the licensing service failed", result.Text);
            Assert.True(reconnect.Visible);
            Assert.False(Find<TextBox>(control, "licenseKeyInput").Enabled);

            using (var service = new LicensingService.StandInService(Loopback.ClosedAddress, new System.Collections.Generic.Dictionary<int, string> { { 1, "RenumberingTool" } }))
            {
                service.Start();
                reconnect.PerformClick();
            }
            Assert.StartsWith("Connected to the licensing service", result.Text);
            Assert.False(reconnect.Visible);

            // Hiding the application controls also hides the close button.
            control.ShowApplicationControls(false);
            Assert.False(Find<Button>(control, "btnClose").Visible);
        });
    }
}
