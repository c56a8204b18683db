namespace Talnelia.App.Licensing
{
    public static class Constants
    {
        public const string JsonMediaType = "application/json";
    }
}

namespace Talnelia.App.Licensing.LicenseServer
{
    public static class Server
    {
        /// <summary>Routes of the licensing service used by the auto-registration client</summary>
        public static class Services
        {
            public const string CheckConnection = "api/connection";
            public const string Register = "api/registration";
        }
    }
}

namespace Talnelia.App.Licensing.Encryption
{
    using System;
    using System.Linq;
    using System.Text;

    public static class Protect
    {
        /// <summary>Reverses the text and encodes it as Base64, as the licensing service answers</summary>
        public static string Obfuscate(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(new string(text.Reverse().ToArray())));
        }
    }
}
