// Stand-in for the DryIoc container (not served by the registry): the members this project calls,
// as a small working container. One instance per registration, made on first resolve.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DryIoc;

/// <summary>What an initializer may resolve from while an object is being set up.</summary>
public interface IResolverContext
{
    T Resolve<T>();
}

public class Container : IResolverContext
{
    private sealed class Registration(Type implementation, object? instance)
    {
        public readonly Type Implementation = implementation;
        public object? Instance = instance;
    }

    private readonly Dictionary<Type, List<Registration>> _registrations = new();
    private readonly List<(Type Type, Action<object, IResolverContext> Initialize)> _initializers = new();

    public void RegisterInstance<T>(T instance) =>
        Add(typeof(T), new Registration(instance!.GetType(), instance));

    public void Register<T>() => Register<T, T>();

    public void Register<TService, TImplementation>() where TImplementation : TService =>
        Add(typeof(TService), new Registration(typeof(TImplementation), null));

    /// <summary>
    /// Registers one shared instance of TImplementation under each of its own type, base classes
    /// and interfaces that the condition accepts.
    /// </summary>
    public void RegisterMany<TImplementation>(Func<Type, bool> serviceTypeCondition)
    {
        var shared = new Registration(typeof(TImplementation), null);
        var serviceTypes = new List<Type>();
        for (var type = typeof(TImplementation); type != null && type != typeof(object); type = type.BaseType)
            serviceTypes.Add(type);
        serviceTypes.AddRange(typeof(TImplementation).GetInterfaces());
        foreach (var serviceType in serviceTypes.Where(serviceTypeCondition))
            Add(serviceType, shared);
    }

    /// <summary>Runs on every object the container creates that is a T.</summary>
    public void RegisterInitializer<T>(Action<T, IResolverContext> initialize) =>
        _initializers.Add((typeof(T), (obj, context) => initialize((T)obj, context)));

    public T Resolve<T>() => (T)Resolve(typeof(T));

    /// <summary>Every instance registered under T, in registration order.</summary>
    public IEnumerable<T> ResolveMany<T>() => ResolveAll(typeof(T)).Cast<T>();

    private void Add(Type serviceType, Registration registration)
    {
        if (!_registrations.TryGetValue(serviceType, out var list))
            _registrations[serviceType] = list = new List<Registration>();
        list.Add(registration);
    }

    private object Resolve(Type serviceType)
    {
        if (_registrations.TryGetValue(serviceType, out var list))
            return GetInstance(list[^1]);
        if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
        {
            var itemType = serviceType.GetGenericArguments()[0];
            var all = ResolveAll(itemType).ToList();
            var array = Array.CreateInstance(itemType, all.Count);
            ((IList)all).CopyTo(array, 0);
            return array;
        }
        throw new InvalidOperationException($"Unable to resolve {serviceType}: it is not registered.");
    }

    private IEnumerable<object> ResolveAll(Type serviceType) =>
        _registrations.TryGetValue(serviceType, out var list) ? list.Select(GetInstance).ToList() : [];

    private object GetInstance(Registration registration)
    {
        if (registration.Instance != null)
            return registration.Instance;
        var constructor = registration.Implementation.GetConstructors()
            .OrderByDescending(c => c.GetParameters().Length)
            .FirstOrDefault()
            ?? throw new InvalidOperationException($"{registration.Implementation} has no public constructor.");
        var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
        var instance = constructor.Invoke(arguments);
        registration.Instance = instance;
        foreach (var (type, initialize) in _initializers)
            if (type.IsInstanceOfType(instance))
                initialize(instance, this);
        return instance;
    }
}
