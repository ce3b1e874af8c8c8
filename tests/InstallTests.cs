using Avalonia.Headless.XUnit;
using Xunit;

namespace DriverGeek.Tests;

public class InstallTests
{
    [AvaloniaFact]
    public async Task Installing_ticked_updates_takes_a_restore_point_saves_the_old_drivers_and_rescans()
    {
        var machine = new Machine();
        var updates = machine.Vm.Updates;
        await machine.Vm.ScanCommand.ExecuteAsync(null);
        // Ticks the first two update rows of the scan; the asserts below show they are the
        // graphics driver and the network driver.
        updates.Updates[0].IsSelected = updates.Updates[1].IsSelected = true;
        await updates.InstallSelectedCommand.ExecuteAsync(null);

        // One restore point covers both installs.
        Assert.Single(machine.Host.RestorePoints);
        var backups = Directory.GetDirectories(Path.Combine(machine.Folder, "backups"));
        Assert.Equal(2, backups.Length);
        Assert.Contains("27.20.100.8681", File.ReadAllText(Directory.GetFiles(backups.Single(b => b.EndsWith("Graphics"))).Single()));
        var versions = machine.Vm.Drivers.Devices.ToDictionary(d => d.Name, d => d.DriverVersion);
        Assert.Equal("31.0.101.4502", versions["Intel(R) Iris(R) Xe Graphics"]);
        Assert.Equal("22.250.1.2", versions["Intel(R) Wi-Fi 6 AX201 160MHz"]);
        Assert.True(updates.RestartPending);
        // The log lines run restore point, save, install, save, install, so index 4 is the second
        // update's install line.
        Assert.Contains("Installed Intel - Net", updates.Log[4]);
    }

    [AvaloniaFact]
    public async Task Installing_with_System_Protection_off_is_refused()
    {
        var machine = new Machine(systemProtection: false);
        var updates = machine.Vm.Updates;
        await machine.Vm.ScanCommand.ExecuteAsync(null);
        updates.Updates[1].IsSelected = true;
        await updates.InstallSelectedCommand.ExecuteAsync(null);

        // With protection off, the run stops before the restore point: one log line, no restore
        // point, no backup folder and the device's version unchanged.
        Assert.Contains("nothing was installed", Assert.Single(updates.Log));
        Assert.Empty(machine.Host.RestorePoints);
        Assert.False(Directory.Exists(Path.Combine(machine.Folder, "backups")));
        Assert.Equal("22.40.0.7", machine.Host.GetDevices(false)[1].DriverVersion);
    }
}
