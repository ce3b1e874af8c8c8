using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace DriverGeek.ViewModels;

/// <summary>The Settings view.</summary>
public partial class SettingsViewModel : ObservableObject
{
    public string[] Presets { get; } = ["Off", "Every day", "Every week", "Every month"];
    public string SelectedPreset { get; set; } = "Off";
    public string Description => "";
    public bool IncludeOptional { get; set; }
    public bool NotifyOnUpdates { get; set; }
    public bool IncludeNonPresent { get; set; }
    public string BackupPath => "";
    public string RestorePointNote => "";

    [RelayCommand]
    private void OpenBackup() { }
}
