using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Microsoft.Extensions.Logging;
using BraviLor.Api.DI;
using BraviLor.Api.Loader;
using BraviLor.Api.Multiplayer.RPC;
using BraviLor.Relay.Server.Sdk;
using BraviLor.Relay.Server.Sdk.Ecs.Components;

namespace BraviLor.Relay.Server.PluginHost;

/// <summary>
/// Loads mod assemblies, assigns RPC offsets and keeps mod instances until InitializeMods runs.
/// </summary>
internal class ModLoader(ComponentRegistry componentRegistry, ILogger logger)
{
    private const string ModsFolder = "mods";

    private readonly ComponentRegistry _componentRegistry = componentRegistry;
    private readonly ILogger _logger = logger;
    private readonly List<(ServerModBase Instance, string ModDirectory)> _loadedMods = new();
    
    // Tracks assemblies whose ServerRpcManifest has already been processed by AssignServerRpcOffsets,
    // preventing the same manifest from being assigned an offset more than once.
    private readonly HashSet<Assembly> _rpcManifestAssemblies = new();

    /// <summary>
    /// Scans the plugin directory for compatible mod DLLs and loads them into memory.
    /// </summary>
    /// <param name="modsPathOverride">
    /// Optional override for the mods directory path.
    /// When null or empty, the plugin DLL's sibling "/mods/" directory is used as the mods directory.
    /// </param>
    /// <remarks>
    /// This method performs the following steps:
    /// 1. Resolves the path to the currently executing plugin assembly (BraviLor.Relay.Server.PluginHost.dll).
    /// 2. Locates the mods folder inside the plugin folder, unless an override is given.
    /// 3. Locates the mod packages in the mods folder and recursively searches for all .dll files within each
    ///    package's server directory.
    /// 4. Loads each DLL using <see cref="AssemblyLoadContext.LoadFromAssemblyPath"/>.
    ///
    /// All successfully loaded mods are temporarily stored in <see cref="_loadedMods"/> until initialized
    /// via <see cref="InitializeMods"/>.
    /// </remarks>
    public void LoadFrom(string? modsPathOverride, IDependencyContainer services)
    {
        // Location can be empty for single-file or in-memory assemblies; GetDirectoryName then
        // returns empty or null, and the base directory is the fallback.
        var pluginDir = Path.GetDirectoryName(typeof(ModLoader).Assembly.Location)
                        ?? AppContext.BaseDirectory;

        if (string.IsNullOrEmpty(pluginDir))
        {
            _logger.LogError("Failed to determine mod host directory. Mods will not be loaded.");
            return;
        }

        var modsPath = string.IsNullOrEmpty(modsPathOverride)
            ? Path.Combine(pluginDir, ModsFolder)
            : Path.GetFullPath(modsPathOverride);
        _logger.LogInformation("Loading server mods from directory: {ModsPath}", modsPath);

        var locator = new ModPackageLocator(_logger);
        var packages = locator.Locate(modsPath);

        var rpcOffsetProvider = services.Resolve<RpcOffsetProvider>();

        // Mods load into the same context as this host so they share its SDK types; otherwise the
        // ServerModBase cast would fail.
        var alc = AssemblyLoadContext.GetLoadContext(typeof(ModLoader).Assembly) ?? AssemblyLoadContext.Default;

        // Load all DLL assemblies; defer type-scanning until offsets are assigned
        var loadedAssemblies = new List<(Assembly Assembly, ModPackage Package)>();
        foreach (var package in packages)
        {
            if (!package.HasServerSide)
            {
                _logger.LogInformation("Mod {Id} has no server side, skipping", package.Manifest.UniqueId);
                continue;
            }
            // Ordinal sort makes load order, and hence mod registration order, the same on every
            // file system.
            foreach (var dllPath in Directory.EnumerateFiles(package.ServerDirectory, "*.dll", SearchOption.AllDirectories)
                                             .OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    var assembly = alc.LoadFromAssemblyPath(dllPath);
                    loadedAssemblies.Add((assembly, package));
                }
                catch (BadImageFormatException)
                {
                    _logger.LogWarning("File {Dll} is not a valid .NET assembly and will be skipped.", dllPath);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to load assembly {Dll}", dllPath);
                }
            }
        }
        
        // Phase 1: Load all DLLs into the ALC so ServerRpcManifest types are discoverable
        // before any offset assignment, regardless of filesystem iteration order.
        EnsureManifestAssembliesLoaded(pluginDir, alc);

        // Phase 2: Assign RPC offsets once per game-instance before the mod-initialisation
        // phase, so HandleEvent always receives the correct absolute opcode from the first call.
        AssignServerRpcOffsets(rpcOffsetProvider);

        // Phase 3: Create ServerModBase instances and call InitializeAot.
        foreach (var (assembly, package) in loadedAssemblies)
        {
            try
            {
                // Find the type implementing ServerModBase in that assembly
                var moduleType = GetLoadableTypes(assembly)
                    .FirstOrDefault(t => typeof(ServerModBase).IsAssignableFrom(t) && !t.IsAbstract);
                if (moduleType == null)
                    continue;
                var mod = (ServerModBase)Activator.CreateInstance(moduleType)!;
                mod.InitializeAot(_componentRegistry);
                // Added after InitializeAot, so a mod whose InitializeAot throws is not initialized
                // later by InitializeMods.
                _loadedMods.Add((mod, package.ServerDirectory));
                _logger.LogInformation("Registered components from {Assembly}", assembly.GetName().Name);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to initialize mod from {Assembly}", assembly.GetName().Name);
            }
        }
    }

    /// <summary>
    /// Returns the types that did load when some fail, so a partly broken assembly can still
    /// provide its mod type.
    /// </summary>
    private IEnumerable<Type> GetLoadableTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            _logger.LogWarning("Failed to load some types from assembly {Assembly}. This may cause missing mod functionality if the assembly is a mod. Loaded types: {LoadedCount}, Failed types: {FailedCount}",
                assembly.GetName().Name,
                ex.Types.Count(t => t != null),
                ex.Types.Length - ex.Types.Count(t => t != null));
            return ex.Types.Where(t => t != null)!;
        }
    }

    /// <summary>
    /// Initializes all mods that are not yet initialized.
    /// </summary>
    public void InitializeMods(IServerDependencyContainer services)
    {
        _logger.LogInformation("Initializing {Count} server mod(s)", _loadedMods.Count);
        // Mods initialize in load order, which follows package order and ordinal file order within
        // each package.
        foreach (var (instance, modDir) in _loadedMods)
        {
            instance.Initialize(services, modDir);
            _logger.LogInformation("Initialized mod: {ModType}", instance.GetType().FullName);
        }
    }

    /// <summary>
    /// Scans every loaded assembly for a compiler-generated <c>ServerRpcManifest</c> type
    /// (readiness guaranteed by Phase 1).
    /// For each one found: reads <c>TotalEventCount</c>, calls
    /// <see cref="RpcOffsetProvider.GetNextOffset"/> once, and sets the <c>Offset</c>
    /// property to the assigned absolute base.  This must complete for all contract
    /// assemblies before any mod is initialised.
    /// </summary>
    private void AssignServerRpcOffsets(RpcOffsetProvider offsetProvider)
    {
        // TotalEventCount is a byte, so each contract set has at most 255 events.
        var packageNamespaces = new List<(string PackageNamespace, byte TotalEventCount, PropertyInfo OffsetProp)>();

        // Scans every assembly in the domain, not only mod assemblies, so contract sets from the
        // host directory get offsets too.
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            // Skip assemblies whose manifests were already processed.
            if (_rpcManifestAssemblies.Contains(assembly)) continue;
            var manifestType = SafeGetTypes(assembly).FirstOrDefault(t =>
                t is not null && t.Name == "ServerRpcManifest" && t.IsAbstract && t.IsSealed);
            if (manifestType is null) continue;

            var totalEventsField = manifestType.GetField("TotalEventCount", BindingFlags.Static | BindingFlags.Public);
            var offsetProperty  = manifestType.GetProperty("Offset", BindingFlags.Static | BindingFlags.Public);
            var idField         = manifestType.GetField("Id", BindingFlags.Static | BindingFlags.Public);
            // Incomplete manifests are left unrecorded, so a later call would inspect and log them
            // again.
            if (totalEventsField is null || offsetProperty is null || idField is null)
            {
                _logger.LogError("Assembly {Assembly} has ServerRpcManifest but is missing expected members - possible generator version mismatch.",
                    assembly.GetName().Name);
                continue;
            }

            _rpcManifestAssemblies.Add(assembly);
            var @namespace = (string)idField.GetValue(null)!;
            byte totalEvents = (byte)totalEventsField.GetValue(null)!;
            packageNamespaces.Add((@namespace, totalEvents, offsetProperty));
        }

        // Sort deterministically so offset assignment is reproducible regardless of assembly load order.
        foreach (var (packageNamespace, totalEvents, offsetProperty) in packageNamespaces.OrderBy(x => x.PackageNamespace, StringComparer.Ordinal))
        {
            // Each set gets the next block; for example sets A with 3 events and B with 5 get
            // bases 0 and 3 if the provider starts at 0 and advances by the count.
            var baseOffset = offsetProvider.GetNextOffset(totalEvents);
            offsetProperty.SetValue(null, baseOffset);
            _logger.LogInformation(
                "Assigned server RPC offset {Offset} ({Count} events) to contract set {Id}",
                baseOffset, totalEvents, packageNamespace);
        }
    }

    /// <summary>
    /// Phase 1: loads every DLL in the plugin directory into the ALC if not already present.
    /// Must run before AssignServerRpcOffsets so ServerRpcManifest types are discoverable
    /// regardless of filesystem iteration order.
    /// </summary>
    private void EnsureManifestAssembliesLoaded(string dir, AssemblyLoadContext alc)
    {
        // Top directory only; package DLLs were loaded earlier from their own server folders.
        foreach (var dll in Directory.EnumerateFiles(dir, "*.dll", SearchOption.TopDirectoryOnly))
        {
            // Non-.NET files and assemblies already loaded or conflicting are ignored silently;
            // other failures are logged.
            try { alc.LoadFromAssemblyPath(dll); }
            catch (BadImageFormatException) { }
            catch (FileLoadException) { }
            catch (Exception ex) { _logger.LogError(ex, "Failed to load assembly {Dll}", dll); }
        }
    }

    /// <summary>Returns the loaded types of <paramref name="assembly"/>, tolerating reflection-load failures.</summary>
    private IEnumerable<Type> SafeGetTypes(Assembly assembly)
    {
        try
        {
            return assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            _logger.LogWarning("Failed to load some types from assembly {Assembly} while searching for ServerRpcManifest. Loaded types: {LoadedCount}, Failed types: {FailedCount}",
                assembly.GetName().Name,
                ex.Types.Count(t => t != null),
                ex.Types.Length - ex.Types.Count(t => t != null));
            return ex.Types.OfType<Type>();
        }
    }
}
