using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace DriverGeek.ViewModels;

/// <summary>The main window: the Scan button and the three views' view models.</summary>
public partial class MainWindowViewModel : ObservableObject
{
    public DriversViewModel Drivers { get; } = new();
    public UpdatesViewModel Updates { get; } = new();
    public SettingsViewModel Settings { get; } = new();

    [RelayCommand]
    private Task Scan() => Task.CompletedTask;
}
