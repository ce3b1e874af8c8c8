using CommunityToolkit.Mvvm.ComponentModel;

namespace DriverGeek.ViewModels;

/// <summary>The Drivers view: every device the last scan read.</summary>
public partial class DriversViewModel : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DeviceCount))]
    public partial IReadOnlyList<DeviceRowViewModel> Devices { get; set; } = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUpdateError))]
    public partial string? UpdateError { get; set; }

    public int DeviceCount => Devices.Count;
    public bool HasUpdateError => UpdateError is not null;
}
