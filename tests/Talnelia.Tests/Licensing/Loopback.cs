using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LicensingService;

namespace Talnelia.Tests.Licensing
{
    /// <summary>The licensing-service stand-in on loopback, and an empty licence store for the test</summary>
    public sealed class Loopback : IDisposable
    {
        public const string Address = "http://localhost:63481/";
        public const string ClosedAddress = "http://localhost:63482/";
        private readonly StandInService _service;

        public Loopback()
        {
            // The variable is process-wide, so every fixture in the run shares whichever folder
            // was set most recently.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            // Product id 1 matches the ProductId in the signed activations and the product name
            // the tests give LicenseCore.
            _service = new StandInService(Address, new Dictionary<int, string> { { 1, "RenumberingTool" } });
            _service.Start();
        }

        public void Dispose() => _service.Dispose();

        /// <summary>Runs the action on an STA thread, as Windows Forms wants</summary>
        public static void OnUiThread(Action action)
        {
            Exception error = null;
            // An exception on the worker thread would otherwise be lost, so it is captured and
            // rethrown on the caller after Join.
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            // The apartment state can only be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception(error.Message, error);
        }
    }
}
