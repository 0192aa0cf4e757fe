/*
 * Wraps a DryIoc Container behind the resolve and register interface that the host and the mods
 * share. Init must run before any other member, because Container starts as null. Calling Init
 * again replaces the container and drops every earlier registration.
 */
using System.Collections.Generic;
using System.Threading;
using DryIoc;
using Microsoft.Extensions.Hosting;

namespace BraviLor.Api.DI;

/// <summary>Services shared between the host and the mods; each registration is one instance.</summary>
public interface IDependencyContainer
{
    T Resolve<T>();
    IEnumerable<T> ResolveAll<T>();
    void RegisterSingleton<T>(T instance);
    void RegisterSingleton<TService, TImplementation>() where TImplementation : TService;
}

public abstract class DependencyContainerBase : IDependencyContainer
{
    protected Container Container { get; private set; } = null!;

    public virtual void Init() => Container = new Container();

    public T Resolve<T>() => Container.Resolve<T>();

    public IEnumerable<T> ResolveAll<T>() => Container.ResolveMany<T>();

    public void RegisterSingleton<T>(T instance) => Container.RegisterInstance(instance);

    /// <summary>
    /// TImplementation is only named here; the container builds it on the first resolve.
    /// </summary>
    public void RegisterSingleton<TService, TImplementation>() where TImplementation : TService =>
        Container.Register<TService, TImplementation>();

    /// <summary>Starts each registered hosted service, in registration order.</summary>
    public void StartHostedServices()
    {
        // Each service's StartAsync is waited on before the next one starts, so an exception from
        // one stops the rest.
        foreach (var service in Container.ResolveMany<IHostedService>())
            service.StartAsync(CancellationToken.None).GetAwaiter().GetResult();
    }
}
