namespace DriverGeek.Services;

/// <summary>A device of this PC and the driver it runs.</summary>
public record DeviceInfo(string Name, string Class, string Manufacturer, string DriverVersion, DateTime? DriverDate,
    bool Signed, string InfName, IReadOnlyList<string> HardwareIds, bool Present);

/// <summary>A driver update that Windows Update holds; Optional when Windows files it under Optional updates.</summary>
public record DriverUpdate(string Id, string Title, string Description, string HardwareId, string Version, DateTime? Date,
    bool Optional);

/// <summary>The one seam to Windows.</summary>
public interface IWindowsHost
{
    IReadOnlyList<DeviceInfo> GetDevices(bool includeNonPresent);

    /// <summary>Driver updates Windows Update holds and that are not installed; throws when it cannot be searched.</summary>
    IReadOnlyList<DriverUpdate> SearchDriverUpdates(bool includeOptional);

    bool SystemProtectionOn();

    void CreateRestorePoint(string description);

    /// <summary>Writes the driver package of the INF into the folder.</summary>
    void ExportDriver(string infName, string folder);

    /// <summary>Downloads and installs the update; true when Windows wants a restart.</summary>
    bool Install(DriverUpdate update);
}
