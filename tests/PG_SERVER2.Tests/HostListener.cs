using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using EasyNetQ;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace PG_SERVER2.Tests
{
    /// <summary>
    /// The factory host's side of the broker: RPC requests, and every report published with topic CIMPC
    /// </summary>
    public sealed class HostListener : IDisposable
    {
        readonly ServiceProvider provider;
        public readonly IBus Bus;
        readonly ConcurrentQueue<JObject> reports = new ConcurrentQueue<JObject>();

        public HostListener()
        {
            ServiceCollection services = new ServiceCollection();
            services.AddEasyNetQ("host=127.0.0.1;virtualHost=/;username=guest;password=guest;timeout=10");
            provider = services.BuildServiceProvider();
            Bus = provider.GetRequiredService<IBus>();
            Bus.PubSub.SubscribeAsync<string>("test-host-" + Guid.NewGuid(), (string m) => reports.Enqueue(JObject.Parse(m)), x => x.WithTopic("CIMPC").WithAutoDelete()).Wait();
        }

        /// <summary>
        /// The body of a report of that name, received since this listener started, that matches
        /// </summary>
        public JObject Wait(string name, Func<JObject, bool> match, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                JObject report = reports.FirstOrDefault(r => (string)r["Header"]["MessageName"] == name && match((JObject)r["Body"]));
                if (report != null)
                    return (JObject)report["Body"];
                Thread.Sleep(50);
            }
            throw new TimeoutException(name);
        }

        public void Dispose()
        {
            provider.DisposeAsync().AsTask().Wait();
        }
    }
}
