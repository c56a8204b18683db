using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Activation;
using Talnelia.App.Controls;
using Talnelia.App.Licensing;
using Talnelia.MachineActivation.Properties;
using Xunit;

namespace Talnelia.Tests.ActivationForm
{
    public class ProgramStartTests
    {
        // Program.Main's path after RuntimeInitializer (see RuntimeRulesTests) and short of Application.Run:
        // settings through the string pool, the form with banner and control, connected to the stand-in;
        // a typed key gets the refusal.
        // The shown form is never closed here: the control's OnHandleDestroyed ends the process.
        [Fact]
        public void FormConnectsToTheServiceAndATypedKeyIsRefused()
        {
            Assert.Equal("https://licensing.example/", Program.ApiAddress);
            Assert.Equal("2", Program.ApiVersion);
            Assert.Equal("http://localhost:63473/", Program.LocalHostAddress);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = $"http://localhost:{port}/";

            using (var service = new LicensingService.StandInService(address, new Dictionary<int, string> { [1] = "RenumberingTool" }))
            {
                service.Start();
                // global:: is needed because, inside this namespace, the name ActivationForm means
                // the namespace, not the form.
                var form = new global::Activation.ActivationForm();
                Assert.Equal("ActivationForm", form.GetType().Name);
                Assert.Single(form.Controls.OfType<TalneliaBanner>());
                var control = form.Controls.OfType<TalneliaLicensingActivationCtrl>().Single();
                Assert.Equal(Program.ApiAddress, control.ApiAddress);
                Assert.Equal(Program.ApiVersion, control.ApiVersion);
                // This must be set before Show, because the control connects while loading.
                control.ApiAddress = address;

                form.Show();
                var core = new LicenseCore();
                var resultBox = (TextBox)control.Controls["resultBox"];
                // The connection result is already shown when Show returns.
                Assert.Equal(core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionSucceededActivation), resultBox.Text);

                control.Controls["licenseKeyInput"].Text = "ABCD-1234-EFGH";
                var activate = (Button)control.Controls["btnActivate"];
                // Enabled only because a key was typed; an empty key leaves the button disabled.
                Assert.True(activate.Enabled);
                activate.PerformClick();
                Assert.Equal(core.UserPromptMessage(LicenseCore.UserPrompt.LicenseKeyIsInvalid), resultBox.Text);
                Assert.False(control.SuccessfullyRegisteredAtLeastOne);
                form.Hide();
            }
        }

        // ActivationForm.exe.config holds the sections the settings are read from (Uri is pointed at a service
        // there), with the code's defaults as values
        [Fact]
        public void ExeConfigHoldsTheSettingsWithTheCodesDefaults()
        {
            var config = ConfigurationManager.OpenExeConfiguration(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ActivationForm.exe"));
            // Uri and ApiVersion are application settings and LocalHost is a user setting; each
            // section is named by its group and the Settings class's full name.
            foreach (var (group, name) in new[] { ("applicationSettings", "Uri"), ("applicationSettings", "ApiVersion"), ("userSettings", "LocalHost") })
            {
                var section = (ClientSettingsSection)config.GetSection(group + "/" + typeof(Settings).FullName);
                var fallback = typeof(Settings).GetProperty(name).GetCustomAttribute<DefaultSettingValueAttribute>();
                // The value in the file must equal the property's DefaultSettingValue.
                Assert.Equal(fallback.Value, section.Settings.Get(name).Value.ValueXml.InnerText);
            }
        }
    }
}
