using Avalonia.Headless.XUnit;
using Xunit;

namespace DriverGeek.Tests;

public class ScanTests
{
    [AvaloniaFact]
    public async Task Scan_lists_the_devices_with_badges_and_statuses_and_survives_a_failed_search()
    {
        var machine = new Machine();
        var drivers = machine.Vm.Drivers;
        await machine.Vm.ScanCommand.ExecuteAsync(null);

        Assert.Equal(7, drivers.DeviceCount);
        Assert.False(drivers.HasUpdateError);
        var rows = drivers.Devices.ToDictionary(d => d.Name);
        Assert.Equal("OPTIONAL UPDATE", rows["Intel(R) Iris(R) Xe Graphics"].Status);
        Assert.Equal("UPDATE AVAILABLE", rows["Intel(R) Wi-Fi 6 AX201 160MHz"].Status);
        Assert.Equal("CURRENT", rows["Intel(R) Serial IO I2C Host Controller - A0E8"].Status);
        Assert.True(rows["Intel RST VMD Controller 9A0B"].IsBootCritical);
        Assert.True(rows["USB-SERIAL CH340 (COM3)"].IsUnsigned);
        Assert.Equal("2014-08-08", rows["USB-SERIAL CH340 (COM3)"].DriverDate);
        // The driver is dated more than 24 months before today, which selects the "N years old"
        // branch.
        Assert.EndsWith("years old", rows["USB-SERIAL CH340 (COM3)"].AgeText);

        File.Delete(Path.Combine(machine.Folder, "windows-update.json"));
        await machine.Vm.ScanCommand.ExecuteAsync(null);
        Assert.Equal(7, drivers.DeviceCount);
        Assert.True(drivers.HasUpdateError);
        Assert.Contains("windows-update.json", drivers.UpdateError);
        Assert.All(drivers.Devices, d => Assert.DoesNotContain("UPDATE", d.Status));
    }
}
