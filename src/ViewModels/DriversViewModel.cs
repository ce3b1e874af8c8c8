using CommunityToolkit.Mvvm.ComponentModel;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The Drivers view: every device the last scan read.</summary>
public partial class DriversViewModel : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DeviceCount))]
    public partial IReadOnlyList<DeviceRowViewModel> Devices { get; set; } = [];

    /// <summary>Why Windows Update could not be searched in the last scan; null when it could.</summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUpdateError))]
    public partial string? UpdateError { get; set; }

    public int DeviceCount => Devices.Count;
    public bool HasUpdateError => UpdateError is not null;

    public void Show(IReadOnlyList<DeviceInfo> devices, IReadOnlyList<DriverUpdate> updates, string? updateError)
    {
        Devices = devices.Select(d => new DeviceRowViewModel(d, updates.FirstOrDefault(u => DeviceRowViewModel.Matches(d, u))))
            .ToList();
        UpdateError = updateError;
    }
}
