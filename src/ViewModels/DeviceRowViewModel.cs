using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>One device of the Drivers view, with the update that matches it, if any.</summary>
public class DeviceRowViewModel(DeviceInfo device, DriverUpdate? update)
{
    /// <summary>Storage controllers and system devices: reported, never installed over.</summary>
    public static bool BootCritical(DeviceInfo device) =>
        device.Class.ToUpperInvariant() is "SCSIADAPTER" or "HDC" or "SYSTEM";

    /// <summary>Whether the update is for the device: its hardware ID is one of the device's.</summary>
    public static bool Matches(DeviceInfo device, DriverUpdate update) =>
        device.HardwareIds.Contains(update.HardwareId, StringComparer.OrdinalIgnoreCase);

    public string Name => device.Name;
    public bool IsBootCritical => BootCritical(device);
    public bool IsUnsigned => !device.Signed;
    public string Detail => $"{device.Manufacturer} · {device.Class} · {device.InfName}";
    public string DriverVersion => device.DriverVersion;
    public string DriverDate => device.DriverDate?.ToString("yyyy-MM-dd") ?? "";

    public string AgeText => device.DriverDate is not { } date ? "" :
        ((DateTime.Today.Year - date.Year) * 12 + DateTime.Today.Month - date.Month) switch
        {
            >= 24 and var months => $"{months / 12} years old",
            >= 12 => "1 year old",
            var months => months == 1 ? "1 month old" : $"{months} months old",
        };

    public string Status => update is not null ? update.Optional ? "OPTIONAL UPDATE" : "UPDATE AVAILABLE"
        : device.Present ? "CURRENT" : "NOT PLUGGED IN";
}
