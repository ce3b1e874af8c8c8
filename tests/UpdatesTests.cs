/*
 * Runs a scan through the view model and checks the update list it produces: the order, versions
 * and badges, which entries can be installed, the install button text, and how turning off
 * optional updates removes the hidden ones.
 */
using Avalonia.Headless.XUnit;
using Xunit;

namespace DriverGeek.Tests;

public class UpdatesTests
{
    [AvaloniaFact]
    public async Task Updates_list_what_applies_mark_the_optional_ones_and_leave_boot_critical_ones_unticked()
    {
        var machine = new Machine();
        var updates = machine.Vm.Updates;
        await machine.Vm.ScanCommand.ExecuteAsync(null);

        // Only the part of each title after " - " is compared, which fixes both which updates
        // appear and their order.
        Assert.Equal(["Display", "Net", "MEDIA", "SCSIAdapter"], updates.Updates.Select(u => u.Title.Split(" - ")[1]));
        Assert.Equal(3, updates.HiddenOptionalCount);
        Assert.Equal("27.20.100.8681 → 31.0.101.4502", updates.Updates[0].Version);
        Assert.Equal("HIDDEN AS OPTIONAL", updates.Updates[0].Badge);
        Assert.Equal("OFFERED", updates.Updates[1].Badge);
        var storage = updates.Updates[3];
        Assert.False(storage.CanInstall);
        Assert.StartsWith("Boot-critical", storage.Reason);
        Assert.All(updates.Updates.Take(3), u => Assert.True(u.CanInstall));

        Assert.Equal("Tick an update to install", updates.InstallButtonText);
        updates.Updates[0].IsSelected = updates.Updates[1].IsSelected = true;
        Assert.Equal("Install 2 ticked updates", updates.InstallButtonText);

        // A separate machine with optional updates turned off shows only the offered update, with
        // no hidden count.
        var noOptional = new Machine(settings: s => s.IncludeOptional = false).Vm;
        await noOptional.ScanCommand.ExecuteAsync(null);
        Assert.Equal("OFFERED", Assert.Single(noOptional.Updates.Updates).Badge);
        Assert.Equal(0, noOptional.Updates.HiddenOptionalCount);
    }
}
