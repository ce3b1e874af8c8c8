/*
 * Drives the Updates tab. Show turns each scan's updates into rows, and ticking a row refreshes
 * the button text and the install command's enabled state. InstallSelected takes one restore
 * point, then for each installable ticked row saves the current driver and installs the update,
 * logging every step with a timestamp. It finally runs the rescan so both tabs show the new
 * drivers. A failure before the loop stops the whole run; a failure inside it only skips that row.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The Updates view: what Windows Update holds, the install button and what happened.</summary>
public partial class UpdatesViewModel : ObservableObject
{
    readonly IWindowsHost _host;
    readonly Settings _settings;
    readonly Func<Task> _rescan;

    /// <summary>After installing, <paramref name="rescan"/> runs the same scan as the Scan button.</summary>
    public UpdatesViewModel(IWindowsHost host, Settings settings, Func<Task> rescan)
    {
        (_host, _settings, _rescan) = (host, settings, rescan);
        // Keeps HasLog in step with the lines added to the log.
        Log.CollectionChanged += (_, _) => OnPropertyChanged(nameof(HasLog));
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUpdates), nameof(HiddenOptionalCount), nameof(InstallButtonText))]
    public partial IReadOnlyList<UpdateRowViewModel> Updates { get; set; } = [];

    public bool HasUpdates => Updates.Count > 0;
    public int HiddenOptionalCount => Updates.Count(u => u.Update.Optional);

    /// <summary>
    /// Counts every ticked row, including rows that cannot be installed; with two ticked, the text
    /// reads "Install 2 ticked updates".
    /// </summary>
    public string InstallButtonText => Updates.Count(u => u.IsSelected) switch
    {
        0 => "Tick an update to install",
        1 => "Install 1 ticked update",
        var ticked => $"Install {ticked} ticked updates",
    };

    /// <summary>Installing needs administrator rights; scanning does not.</summary>
    public bool NeedsAdmin => !Environment.IsPrivilegedProcess;

    [ObservableProperty]
    public partial bool RestartPending { get; set; }

    public ObservableCollection<string> Log { get; } = [];
    public bool HasLog => Log.Count > 0;

    /// <summary>Lists what the scan found, each update with the device it matches.</summary>
    public void Show(IReadOnlyList<DeviceInfo> devices, IReadOnlyList<DriverUpdate> updates)
    {
        // Each update is paired with the first device whose hardware IDs contain its ID, or with
        // none.
        Updates = updates.Select(u => new UpdateRowViewModel(u, devices.FirstOrDefault(d => DeviceRowViewModel.Matches(d, u))))
            .ToList();
        // New rows start unticked, so a rescan clears every tick; these handlers let a tick on any
        // row refresh the text and CanExecute.
        foreach (var row in Updates)
            row.PropertyChanged += (_, _) =>
            {
                OnPropertyChanged(nameof(InstallButtonText));
                InstallSelectedCommand.NotifyCanExecuteChanged();
            };
        InstallSelectedCommand.NotifyCanExecuteChanged();
    }

    bool CanInstallSelected() => Environment.IsPrivilegedProcess && Updates.Any(u => u.IsSelected);

    /// <summary>Behind a restore point, one ticked update at a time: the current driver saved, then the update installed.</summary>
    [RelayCommand(CanExecute = nameof(CanInstallSelected))]
    private async Task InstallSelected()
    {
        // Rows that are ticked but cannot be installed are dropped here, so every remaining row
        // has a device.
        var rows = Updates.Where(u => u.IsSelected && u.CanInstall).ToList();
        if (!await Task.Run(_host.SystemProtectionOn))
        {
            Write("System Protection is off, so no restore point can be taken: nothing was installed. Turn it on in System Properties, System Protection.");
            return;
        }
        try
        {
            await Task.Run(() => _host.CreateRestorePoint("DriverGeek: before installing driver updates"));
            Write("Restore point taken.");
        }
        catch (Exception e)
        {
            Write($"The restore point failed, so nothing was installed: {e.Message}");
            return;
        }
        foreach (var row in rows)
        {
            var device = row.Device!;
            // Makes one folder per device: the local time as yyyy-MM-dd HHmmss, then the device
            // name with characters invalid in file names removed, so "A/B" becomes "AB".
            var folder = Path.Combine(_settings.BackupPath,
                $"{DateTime.Now:yyyy-MM-dd HHmmss} {string.Concat(device.Name.Split(Path.GetInvalidFileNameChars()))}");
            try
            {
                await Task.Run(() => _host.ExportDriver(device.InfName, Directory.CreateDirectory(folder).FullName));
                Write($"Saved the current driver of {device.Name} to {folder}");
            }
            catch (Exception e)
            {
                Write($"Could not save the current driver of {device.Name}, so {row.Title} was skipped: {e.Message}");
                // An update is never installed without a saved copy of the driver it replaces.
                continue;
            }
            try
            {
                var restart = await Task.Run(() => _host.Install(row.Update));
                // Stays true once any install asks for a restart.
                RestartPending |= restart;
                Write($"Installed {row.Title}{(restart ? "; Windows wants a restart" : "")}.");
            }
            catch (Exception e)
            {
                Write($"{row.Title} failed: {e.Message}");
            }
        }
        // Runs even when every row failed, so the lists always reflect the system after the
        // attempt.
        await _rescan();
    }

    /// <summary>Starts the program again with administrator rights, then closes this one.</summary>
    [RelayCommand]
    private void RestartAsAdmin()
    {
        try
        {
            // The runas verb asks Windows for elevation; if the prompt is declined, Process.Start
            // throws and this instance keeps running.
            Process.Start(new ProcessStartInfo(Environment.ProcessPath!) { UseShellExecute = true, Verb = "runas" });
        }
        catch (Exception e)
        {
            Write($"Could not restart as administrator: {e.Message}");
            return;
        }
        (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown();
    }

    void Write(string line) => Log.Add($"{DateTime.Now:HH:mm:ss}  {line}");
}
