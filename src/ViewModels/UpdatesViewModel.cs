using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DriverGeek.Services;

namespace DriverGeek.ViewModels;

/// <summary>The Updates view: what Windows Update holds, the install button and what happened.</summary>
public partial class UpdatesViewModel : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUpdates), nameof(HiddenOptionalCount), nameof(InstallButtonText))]
    public partial IReadOnlyList<UpdateRowViewModel> Updates { get; set; } = [];

    public bool HasUpdates => Updates.Count > 0;
    public int HiddenOptionalCount => Updates.Count(u => u.Update.Optional);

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
        Updates = updates.Select(u => new UpdateRowViewModel(u, devices.FirstOrDefault(d => DeviceRowViewModel.Matches(d, u))))
            .ToList();
        foreach (var row in Updates)
            row.PropertyChanged += (_, _) => OnPropertyChanged(nameof(InstallButtonText));
    }

    [RelayCommand]
    private Task InstallSelected() => Task.CompletedTask;

    [RelayCommand]
    private void RestartAsAdmin() { }
}
