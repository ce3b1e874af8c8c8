using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The main window: the Scan button and the three views' view models.</summary>
public partial class MainWindowViewModel(IWindowsHost host, Services.Settings settings) : ObservableObject
{
    public DriversViewModel Drivers { get; } = new();
    public UpdatesViewModel Updates { get; } = new();
    public SettingsViewModel Settings { get; } = new();

    /// <summary>Reads the devices and asks Windows Update; installs and changes nothing.</summary>
    [RelayCommand]
    private async Task Scan()
    {
        var (includeNonPresent, includeOptional) = (settings.IncludeNonPresent, settings.IncludeOptional);
        var (devices, updates, error) = await Task.Run(() =>
        {
            var devices = host.GetDevices(includeNonPresent);
            try
            {
                return (devices, host.SearchDriverUpdates(includeOptional), (string?)null);
            }
            catch (Exception e)
            {
                return (devices, [], e.Message);
            }
        });
        Drivers.Show(devices, updates, error);
        Updates.Show(devices, updates);
    }
}
