/*
 * Exposes the saved settings to the Settings tab, writing each change straight to the Settings
 * object and saving the file. ScanDue, which the main view model's timer asks, adds a day, seven
 * days or a month to the last scan. With no scan yet, a known preset is due at once; "Off" or any
 * unknown preset yields DateTime.MaxValue, which is never due.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The Settings view over the saved settings, saved on every change.</summary>
public partial class SettingsViewModel(Settings settings, IWindowsHost host) : ObservableObject
{
    public string[] Presets { get; } = ["Off", "Every day", "Every week", "Every month"];

    public string SelectedPreset
    {
        get => settings.Schedule;
        // Description depends on the preset, so its change is raised here by hand.
        set
        {
            settings.Schedule = value;
            settings.Save();
            OnPropertyChanged(nameof(Description));
        }
    }

    public string Description => SelectedPreset == "Off"
        ? "Off: DriverGeek scans only when you press Scan."
        : $"{SelectedPreset}, while DriverGeek is running, it scans and tells you what it found. It never installs anything on its own.";

    public bool IncludeOptional { get => settings.IncludeOptional; set { settings.IncludeOptional = value; settings.Save(); } }
    public bool NotifyOnUpdates { get => settings.NotifyOnUpdates; set { settings.NotifyOnUpdates = value; settings.Save(); } }
    public bool IncludeNonPresent { get => settings.IncludeNonPresent; set { settings.IncludeNonPresent = value; settings.Save(); } }
    public string BackupPath => settings.BackupPath;

    /// <summary>
    /// Reads the registry through the host each time the note is read.
    /// </summary>
    public string RestorePointNote => host.SystemProtectionOn()
        ? "On. DriverGeek takes a restore point before each install."
        : "Off. DriverGeek refuses to install anything until you turn it on: System Properties, System Protection.";

    /// <summary>Whether the preset's interval has passed since the last scan.</summary>
    public bool ScanDue(DateTime now) => SelectedPreset switch
    {
        "Every day" => settings.LastScan?.AddDays(1),
        "Every week" => settings.LastScan?.AddDays(7),
        "Every month" => settings.LastScan?.AddMonths(1),
        _ => DateTime.MaxValue,
    } is not { } next || next <= now;

    /// <summary>
    /// Creates the backup folder if it does not exist, then opens it through the shell.
    /// </summary>
    [RelayCommand]
    private void OpenBackup() =>
        Process.Start(new ProcessStartInfo(Directory.CreateDirectory(BackupPath).FullName) { UseShellExecute = true });
}
