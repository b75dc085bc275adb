/*
 * Stand-in for the booking web API, the fare API and Google's geocoder at the fixed addresses the
 * app calls. Kestrel serves them on 127.0.0.1 (HTTP, and HTTPS with a certificate made at start for
 * every host the code names), and a relay on 127.0.0.1 serves as the proxy that leads there.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GarvaTra.Stubs.ApiServer
{
    public class ApiServer : IDisposable
    {
        /// <summary>Every host name the app's code calls.</summary>
        public static readonly string[] Hosts =
        {
            "api.ride-booking.example", "api.taxi-booking.example", "system2.dispatch.example", "system2.taxi.example",
            "system2.taxibooking.example", "system2.booking.example", "maps.googleapis.com"
        };

        readonly WebApplication app;
        readonly Relay relay;

        public X509Certificate2 Certificate { get; }
        public ServerState State { get; }
        /// <summary>The proxy address: http://127.0.0.1:port/</summary>
        public Uri ProxyAddress { get; }

        ApiServer(string dataDirectory)
        {
            State = ServerState.Load(dataDirectory);
            Certificate = MakeCertificate();
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(k =>
            {
                k.Listen(IPAddress.Loopback, 0);
                k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate));
            });
            app = builder.Build();
            // The app's addresses have doubled slashes (".example//api/..."): collapse them before routing.
            app.Use((ctx, next) =>
            {
                ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/"));
                return next();
            });
            app.UseRouting();
            Endpoints.MapAll(app, State);
            app.StartAsync().GetAwaiter().GetResult();

            var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.Select(a => new Uri(a)).ToList();
            relay = new Relay(addresses.First(a => a.Scheme == "http").Port, addresses.First(a => a.Scheme == "https").Port);
            ProxyAddress = new Uri($"http://127.0.0.1:{relay.Port}/");
        }

        /// <summary>Starts the server on the state kept in dataDirectory (seeded when new).</summary>
        public static ApiServer Start(string dataDirectory)
        {
            return new ApiServer(dataDirectory);
        }

        /// <summary>
        /// Points this process's web requests at the relay and trusts this server's certificate alone.
        /// </summary>
        public void UseForThisProcess()
        {
            WebRequest.DefaultWebProxy = new WebProxy(ProxyAddress);
            var hash = Certificate.GetCertHashString();
            ServicePointManager.ServerCertificateValidationCallback =
                (sender, cert, chain, errors) => cert != null && cert.GetCertHashString() == hash;
        }

        static X509Certificate2 MakeCertificate()
        {
            using (var key = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=GarvaTra stand-in API", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                foreach (var host in Hosts)
                    names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                using (var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
                    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
            }
        }

        public void Dispose()
        {
            relay.Dispose();
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }
    }
}
