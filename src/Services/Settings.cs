/*
 * Holds the user's choices as one JSON file. Load reads the file, or falls back to defaults when
 * the file is absent, and remembers the path so each later Save overwrites that same file.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DriverGeek.Services;

/// <summary>The saved settings: JSON, loaded at start and saved on each change.</summary>
public sealed class Settings
{
    public static string DefaultFile { get; } = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DriverGeek", "settings.json");

    public bool IncludeOptional { get; set; } = true;
    public bool IncludeNonPresent { get; set; }
    public bool NotifyOnUpdates { get; set; } = true;
    /// <summary>
    /// Compared as text against the preset names in SettingsViewModel; a value matching none of
    /// them means a scheduled scan is never due.
    /// </summary>
    public string Schedule { get; set; } = "Off";
    public DateTime? LastScan { get; set; }
    public string BackupPath { get; set; } = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DriverGeek", "Driver backups");

    /// <summary>
    /// Kept out of the JSON; Load sets it from the path it read.
    /// </summary>
    [JsonIgnore]
    public string Path { get; private set; } = DefaultFile;

    public static Settings Load(string path)
    {
        var settings = File.Exists(path) ? JsonSerializer.Deserialize<Settings>(File.ReadAllText(path))! : new Settings();
        settings.Path = path;
        return settings;
    }

    public void Save()
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path)!);
        File.WriteAllText(Path, JsonSerializer.Serialize(this));
    }
}
