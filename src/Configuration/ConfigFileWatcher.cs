using System.Collections.Generic;
using System.IO;
using BepInEx;
using BepInEx.Configuration;

namespace PlantBiomeHeeler.Configuration;

/// <summary>
/// Reloads the config file whenever it is written, created or renamed into place, so edits apply
/// while the game runs. A deleted file is not reloaded.
/// </summary>
internal sealed class ConfigFileWatcher
{
    // A FileSystemWatcher that nothing references is collected and stops, and Plugin keeps no
    // reference, so every watcher keeps itself here.
    private static readonly List<ConfigFileWatcher> LiveWatchers = new();

    private readonly ConfigFile _config;
    private readonly FileSystemWatcher _watcher;

    public ConfigFileWatcher(ConfigFile config)
    {
        _config = config;
        _watcher = new FileSystemWatcher(Path.GetDirectoryName(config.ConfigFilePath), Path.GetFileName(config.ConfigFilePath))
        {
            NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size
        };
        _watcher.Changed += OnFileChanged;
        _watcher.Created += OnFileChanged;
        _watcher.Renamed += OnFileChanged;
        _watcher.EnableRaisingEvents = true;
        LiveWatchers.Add(this);
    }

    private void OnFileChanged(object sender, FileSystemEventArgs eventArgs)
    {
        // Events come on a worker thread; the listeners touch UI objects, which only the main
        // thread may do.
        ThreadingHelper.Instance.StartSyncInvoke(Reload);
    }

    private void Reload()
    {
        _config.Reload();
        Plugin.LogInfo($"Reloaded {Path.GetFileName(_config.ConfigFilePath)}.");
    }
}
