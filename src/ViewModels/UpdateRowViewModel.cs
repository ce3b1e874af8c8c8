/*
 * Wraps one update and the device matched to it. Reason decides whether the row can be installed,
 * and IsSelected raises change notifications that UpdatesViewModel listens to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>One driver update of the Updates view, with the device it is for, if any.</summary>
public partial class UpdateRowViewModel(DriverUpdate update, DeviceInfo? device) : ObservableObject
{
    public DriverUpdate Update => update;
    public DeviceInfo? Device => device;
    public string Title => update.Title;
    /// <summary>
    /// With no matched device the left side is empty, for example " → 1.2.3".
    /// </summary>
    public string Version => $"{device?.DriverVersion} → {update.Version}";
    public string Date => update.Date?.ToString("yyyy-MM-dd") ?? "";
    public string Badge => update.Optional ? "HIDDEN AS OPTIONAL" : "OFFERED";
    public string Note => update.Description;
    public bool HasNote => Note.Length > 0;
    /// <summary>
    /// True only for a matched device that is not boot-critical.
    /// </summary>
    public bool CanInstall => Reason.Length == 0;

    public string Reason => device is null ? "No device on this PC has its hardware ID, so there is nothing to install it on."
        : DeviceRowViewModel.BootCritical(device) ? "Boot-critical device: a bad driver here can stop Windows from starting, so DriverGeek reports it and never installs it."
        : "";

    public bool HasReason => Reason.Length > 0;

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
