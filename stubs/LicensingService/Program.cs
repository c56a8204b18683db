// STAND-IN: the Talnelia licensing REST service cannot be had here. This small program stands in
// for it on this machine only. It answers the connection and product checks, holds no licences,
// and refuses every licence key, machine activation and registration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.Encryption;
using Talnelia.App.Licensing.LicenseServer;

namespace LicensingService
{
    public sealed class StandInService : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly IDictionary<int, string> _products;

        public StandInService(string prefix, IDictionary<int, string> products)
        {
            _products = products;
            _listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }

            string route = context.Request.Url.AbsolutePath.Trim('/');
            bool post = context.Request.HttpMethod == "POST";
            string productRoute = LicenseCore.ApiCalls.GetProduct.Trim('/') + "/";
            int productId;

            if (!post && route == Server.Services.CheckConnection)
                Answer(context, 200, Protect.Obfuscate("True"));
            else if (!post && route == LicenseCore.ApiCalls.ValidateProduct)
                Answer(context, 200, string.Join(", ", _products.Values));
            else if (!post && route.StartsWith(productRoute) && int.TryParse(route.Substring(productRoute.Length), out productId) && _products.ContainsKey(productId))
                Answer(context, 200, _products[productId]);
            else if (post && route == LicenseCore.ApiCalls.RegisterMachine)
                Answer(context, 400, "License Key is invalid: this service holds no licences");
            else if (post && route == Server.Services.Register)
                Answer(context, 403, "No activation is registered for this machine");
            else
                Answer(context, 404, null); // every licence key and unknown route
        }

        private static void Answer(HttpListenerContext context, int status, string value)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    internal static class Program
    {
        /// <summary>Arguments: [address] id=name ...   (default address http://localhost:63473/)</summary>
        private static void Main(string[] args)
        {
            string prefix = args.FirstOrDefault(a => a.StartsWith("http")) ?? "http://localhost:63473/";
            var products = args.Where(a => a.Contains("="))
                               .Select(a => a.Split(new[] { '=' }, 2))
                               .ToDictionary(p => int.Parse(p[0]), p => p[1]);
            using (var service = new StandInService(prefix, products))
            {
                service.Start();
                Console.WriteLine($"Licensing service stand-in listening on {prefix} with products: {string.Join(", ", products.Select(p => p.Key + "=" + p.Value))}");
                Console.WriteLine("Press Ctrl+C to stop.");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
