using Avalonia.Controls.Notifications;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The main window: the Scan button and the three views' view models.</summary>
public partial class MainWindowViewModel : ObservableObject
{
    readonly IWindowsHost _host;
    readonly Services.Settings _settings;
    INotificationManager? _notifications;

    public MainWindowViewModel(IWindowsHost host, Services.Settings settings)
    {
        (_host, _settings) = (host, settings);
        Updates = new(host, settings, () => ScanCommand.ExecuteAsync(null));
        Settings = new(settings, host);
    }

    public DriversViewModel Drivers { get; } = new();
    public UpdatesViewModel Updates { get; }
    public SettingsViewModel Settings { get; }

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
        _settings.LastScan = DateTime.Now;
        _settings.Save();
    }

    /// <summary>Checks now and then every quarter hour whether a scheduled scan is due; notifies on the window.</summary>
    public Task StartSchedule(INotificationManager notifications)
    {
        _notifications = notifications;
        DispatcherTimer.Run(() => { _ = ScanIfDue(); return true; }, TimeSpan.FromMinutes(15));
        return ScanIfDue();
    }

    /// <summary>The Scan button's scan, when the preset says one is due; it only scans, never installs.</summary>
    async Task ScanIfDue()
    {
        if (!Settings.ScanDue(DateTime.Now) || ScanCommand.IsRunning)
            return;
        await ScanCommand.ExecuteAsync(null);
        if (Updates.Updates.Count > 0 && _settings.NotifyOnUpdates)
            _notifications?.Show(new Notification("DriverGeek", $"{Updates.Updates.Count} driver updates found. Nothing was installed."));
    }
}
