// Stand-in for Windows, for running DriverGeek on any other OS: not Windows, and no part of it talks to
// Windows. It does the work on its own data, in memory: the devices of machine.json, and the catalogue of
// windows-update.json, read at each search as Windows Update would be asked.
using System.Text.Json;
using DriverGeek.Services;

namespace DriverGeek.Stubs;

/// <summary>A PC from machine.json and a Windows Update from windows-update.json, both in the folder.</summary>
public sealed class StandInWindows : IWindowsHost
{
    readonly string _folder;
    readonly List<DeviceInfo> _devices;
    readonly bool _protection;

    public StandInWindows(string folder)
    {
        _folder = folder;
        var machine = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "machine.json"))).RootElement;
        _protection = machine.GetProperty("SystemProtection").GetBoolean();
        _devices = machine.GetProperty("Devices").Deserialize<List<DeviceInfo>>()!;
    }

    /// <summary>The descriptions of the restore points taken.</summary>
    public List<string> RestorePoints { get; } = [];

    public IReadOnlyList<DeviceInfo> GetDevices(bool includeNonPresent) =>
        _devices.Where(d => includeNonPresent || d.Present).ToList();

    public IReadOnlyList<DriverUpdate> SearchDriverUpdates(bool includeOptional) =>
        Catalogue().Select(e => e.Deserialize<DriverUpdate>()!)
            .Where(u => (includeOptional || !u.Optional) && _devices.Any(d => Applies(u, d))).ToList();

    public bool SystemProtectionOn() => _protection;

    public void CreateRestorePoint(string description) => RestorePoints.Add(description);

    public void ExportDriver(string infName, string folder)
    {
        var device = _devices.FirstOrDefault(d => d.InfName.Equals(infName, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"No driver package {infName} is installed.");
        File.WriteAllText(Path.Combine(folder, Path.ChangeExtension(infName, ".txt")),
            $"{device.Name}\n{device.Manufacturer}\n{device.DriverVersion}\n{device.DriverDate:yyyy-MM-dd}\n{infName}\n");
    }

    public bool Install(DriverUpdate update)
    {
        var entry = Catalogue().FirstOrDefault(e => e.GetProperty("Id").GetString() == update.Id);
        if (entry.ValueKind == JsonValueKind.Undefined || !_devices.Any(d => Applies(update, d)))
            throw new InvalidOperationException($"Windows Update holds no {update.Title} for this PC.");
        for (var i = 0; i < _devices.Count; i++)
            if (Applies(update, _devices[i]))
                _devices[i] = _devices[i] with { DriverVersion = update.Version, DriverDate = update.Date };
        return entry.GetProperty("NeedsRestart").GetBoolean();
    }

    JsonElement[] Catalogue() => JsonDocument.Parse(File.ReadAllText(Path.Combine(_folder, "windows-update.json")))
        .RootElement.GetProperty("Updates").EnumerateArray().ToArray();

    static bool Applies(DriverUpdate update, DeviceInfo device) =>
        device.HardwareIds.Contains(update.HardwareId, StringComparer.OrdinalIgnoreCase)
        && Version.TryParse(update.Version, out var offered) && Version.TryParse(device.DriverVersion, out var installed)
        && offered > installed;
}
