// Stand-in for the server side of ASP.NET SignalR (Microsoft.AspNet.SignalR.Core), which needs Owin, a package no
// registry here serves. It holds only what the site calls: Hub, GlobalHost.DependencyResolver.Resolve<IConnectionManager>(),
// GetHubContext<T>() and Clients.Client(id).anyMethod(...). With no SignalR server there is no browser connection to push
// to: each call a controller makes on a client is written to the trace, named with the client's id, and goes no further.
using System.Diagnostics;
using System.Dynamic;
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR
{
    public abstract class Hub
    {
    }

    public interface IHubContext
    {
        HubClients Clients { get; }
    }

    public class HubClients
    {
        private readonly string hubName;

        public HubClients(string hubName)
        {
            this.hubName = hubName;
        }

        public dynamic Client(string connectionId)
        {
            return new ClientProxy(hubName, connectionId);
        }
    }

    internal class ClientProxy : DynamicObject
    {
        private readonly string hubName;
        private readonly string connectionId;

        public ClientProxy(string hubName, string connectionId)
        {
            this.hubName = hubName;
            this.connectionId = connectionId;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            Trace.WriteLine(hubName + " -> " + connectionId + ": " + binder.Name + "(" + string.Join(", ", args) + ")");
            result = null;
            return true;
        }
    }

    public class DependencyResolver
    {
        private readonly ConnectionManager connectionManager = new ConnectionManager();

        public T Resolve<T>()
        {
            return (T)(object)connectionManager;
        }
    }

    public static class GlobalHost
    {
        public static DependencyResolver DependencyResolver { get; } = new DependencyResolver();
    }
}

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    public interface IConnectionManager
    {
        IHubContext GetHubContext<T>() where T : Hub;
    }

    internal class ConnectionManager : IConnectionManager
    {
        private class HubContext : IHubContext
        {
            public HubClients Clients { get; set; }
        }

        public IHubContext GetHubContext<T>() where T : Hub
        {
            return new HubContext { Clients = new HubClients(typeof(T).Name) };
        }
    }
}
