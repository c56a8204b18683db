// The library example: a caller's part for AutoRegistration against a licensing service
// (the stand-in in stubs/LicensingService by default).
using System;
using System.Threading.Tasks;
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.Classes;

internal static class Program
{
    /// <summary>
    /// Runs the steps in order and prints each result: connection check, validation from disk,
    /// InitializeCorePropertiesAsync, then registration.
    /// </summary>
    private static async Task Main(string[] args)
    {
        // The first command-line argument, when given, replaces the local service address used by
        // default.
        string apiAddress = args.Length > 0 ? args[0] : "http://localhost:63473/";
        var core = new LicenseCore("RenumberingTool");
        core.Client = core.GetClient(apiAddress);
        var registration = new AutoRegistration(core, "2", apiAddress, core.PublicKey, core.Client);

        var connection = await registration.CheckConnectionAsync();
        Console.WriteLine($"Connection: {connection.Item1}");

        // With both flags false this only reads the status from disk, with no interval check and
        // no online registration; the result lands in core.CurrentLicenseStatus, which is printed
        // below.
        await core.LicenseValidationAsync(false, false);
        await registration.InitializeCorePropertiesAsync();
        Console.WriteLine($"Status: {core.CurrentLicenseStatus}: {registration.StatusMessage}");

        // This registration carries only the machine user name; every other field stays null.
        var userRegistration = new Talnelia.App.Licensing.DTO.UserRegistrationDto { MachineUserName = Environment.UserName };
        var result = await registration.RegisterAsync(userRegistration);
        Console.WriteLine($"Registration: {result.Item1}");
    }
}
