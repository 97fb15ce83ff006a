/*
 * One run of the app for a test: the stub backend on a free loopback port (its data changed as the
 * test says), a fresh device data folder, and the phone that starts the app and takes commands.
 * Each command returns what the phone printed: device lines, then the dialog or the page.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Host;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TwitterFollowers.Tests
{
    public sealed class AppRun : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly string url, dataFile;
        WebApplication backend;
        Phone phone;

        public AppRun(Action<JObject> changeData = null, bool backendUp = true)
        {
            var folder = Directory.CreateTempSubdirectory("twitterfollowers-").FullName;
            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            changeData?.Invoke(data);
            dataFile = Path.Combine(folder, "data.json");
            File.WriteAllText(dataFile, data.ToString());
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            Environment.SetEnvironmentVariable("SERVICE_URL", url);
            Environment.SetEnvironmentVariable("DEVICE_DATA", Path.Combine(folder, "device"));
            Console.SetOut(output);
            if (backendUp)
                StartBackend();
        }

        public void StartBackend()
        {
            backend = Backend.Backend.Create(new[] { "--urls", url, "--data", dataFile });
            Task.Run(() => backend.StartAsync()).Wait();
        }

        public void StopBackend()
        {
            // Off the phone's main loop, which is not running while the test waits.
            Task.Run(async () => { await backend.StopAsync(); await backend.DisposeAsync(); }).Wait();
            backend = null;
        }

        /// <summary>Starts the app, or starts it again on the same device.</summary>
        public string Start()
        {
            phone?.Dispose();
            phone = new Phone();
            return Printed(phone.Start);
        }

        public string Do(params string[] lines)
        {
            var printed = string.Empty;
            foreach (var line in lines)
                printed = Printed(() => phone.Do(line));
            return printed;
        }

        /// <summary>Lets the app finish what it was handed outside a command.</summary>
        public string Settle() => Printed(phone.Settle);

        string Printed(Action action)
        {
            var start = output.GetStringBuilder().Length;
            action();
            phone.Show();
            return output.ToString().Substring(start);
        }

        public void Dispose()
        {
            phone?.Dispose();
            if (backend != null)
                StopBackend();
        }
    }
}
