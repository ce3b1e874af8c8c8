using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The main window: the Scan button and the three views' view models.</summary>
public partial class MainWindowViewModel : ObservableObject
{
    readonly IWindowsHost _host;
    readonly Services.Settings _settings;

    public MainWindowViewModel(IWindowsHost host, Services.Settings settings)
    {
        (_host, _settings) = (host, settings);
        Updates = new(host, settings, () => ScanCommand.ExecuteAsync(null));
    }

    public DriversViewModel Drivers { get; } = new();
    public UpdatesViewModel Updates { get; }
    public SettingsViewModel Settings { get; } = new();

    /// <summary>Reads the devices and asks Windows Update; installs and changes nothing.</summary>
    [RelayCommand]
    private async Task Scan()
    {
        var (includeNonPresent, includeOptional) = (_settings.IncludeNonPresent, _settings.IncludeOptional);
        var (devices, updates, error) = await Task.Run(() =>
        {
            var devices = _host.GetDevices(includeNonPresent);
            try
            {
                return (devices, _host.SearchDriverUpdates(includeOptional), (string?)null);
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
