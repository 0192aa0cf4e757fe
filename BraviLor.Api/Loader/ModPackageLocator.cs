/*
 * Finds mod packages by reading a manifest.json in each subfolder of the mods folder. A folder
 * whose manifest has a non-empty UniqueId becomes a ModPackage. A missing mods folder yields an
 * empty list. An unreadable or invalid manifest makes only that folder be skipped, with a warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace BraviLor.Api.Loader;

/// <summary>The manifest.json at the top of a mod package.</summary>
public sealed class ModManifest
{
    public string UniqueId { get; set; } = "";
}

/// <summary>A mod package folder; its server side lives in the "server" subfolder.</summary>
public sealed class ModPackage(string directory, ModManifest manifest)
{
    public ModManifest Manifest { get; } = manifest;
    /// <summary>
    /// Computed once from the package folder; HasServerSide checks on every read whether the folder
    /// exists.
    /// </summary>
    public string ServerDirectory { get; } = Path.Combine(directory, "server");
    public bool HasServerSide => Directory.Exists(ServerDirectory);
}

public sealed class ModPackageLocator(ILogger logger)
{
    private const string ManifestFile = "manifest.json";

    /// <summary>Each subfolder of the mods folder that holds a readable manifest, in ordinal order.</summary>
    public IReadOnlyList<ModPackage> Locate(string modsPath)
    {
        if (!Directory.Exists(modsPath))
        {
            logger.LogError("Mods folder {ModsPath} does not exist, no mods are loaded", modsPath);
            return [];
        }
        var packages = new List<ModPackage>();
        // An ordinal sort gives the same order on every platform; for example, "Zed" comes before
        // "alpha" because uppercase letters sort first.
        foreach (var directory in Directory.GetDirectories(modsPath).OrderBy(d => d, StringComparer.Ordinal))
        {
            try
            {
                var manifest = JsonSerializer.Deserialize<ModManifest>(File.ReadAllText(Path.Combine(directory, ManifestFile)));
                // Covers a manifest that deserializes to null and one with an absent or empty
                // UniqueId; the exception thrown here is caught below like a read error.
                if (string.IsNullOrEmpty(manifest?.UniqueId))
                    throw new InvalidDataException("UniqueId is missing");
                packages.Add(new ModPackage(directory, manifest));
                logger.LogInformation("Found mod package {Id} in {Directory}", manifest.UniqueId, directory);
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException or InvalidDataException)
            {
                logger.LogWarning("Skipping {Directory}: no readable {Manifest} ({Reason})", directory, ManifestFile, ex.Message);
            }
        }
        return packages;
    }
}
