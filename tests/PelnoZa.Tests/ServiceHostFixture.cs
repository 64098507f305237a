using System;
using PelnoZa.Management;
using ServiceHost;
using Xunit;

// The Managers share static state (the signed-in agency, LastError), so the test classes run one
// after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelnoZa.Tests
{
    /// <summary>
    /// Starts the service host stand-in (stubs/ServiceHost) in this process on 127.0.0.1 with its
    /// seed.json (the sample shop "shop") and two more agency accounts, points the client at it and
    /// logs in as "shop".
    /// </summary>
    public class ServiceHostFixture : IDisposable
    {
        public Host Host;

        public ServiceHostFixture()
        {
            Properties.Settings.Default.ServiceHost = "127.0.0.1";
            Host = Program.Start(new[] { "--agency", "branch:pw2", "--agency", "owner:pw3" });
            Assert.True(UserManager.Instance.LoginCheck("shop", "secret"));
        }

        /// <summary>
        /// Runs action while nothing answers on the service's ports; then the stand-in comes back
        /// with what it held.
        /// </summary>
        public void WithoutService(Action action)
        {
            Host.Stop();
            try
            {
                action();
            }
            finally
            {
                Host = new Host(Host.Store);
                Host.Start();
            }
        }

        public void Dispose()
        {
            Host.Stop();
        }
    }

    [CollectionDefinition("ServiceHost")]
    public class ServiceHostCollection : ICollectionFixture<ServiceHostFixture>
    {
    }
}
