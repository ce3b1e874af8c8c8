using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace DriverGeek.ViewModels;

/// <summary>The Updates view: what Windows Update holds, the install button and what happened.</summary>
public partial class UpdatesViewModel : ObservableObject
{
    public IReadOnlyList<UpdateRowViewModel> Updates { get; } = [];
    public bool HasUpdates => Updates.Count > 0;
    public int HiddenOptionalCount { get; }
    public string InstallButtonText => "";
    public bool NeedsAdmin => !Environment.IsPrivilegedProcess;
    [ObservableProperty]
    public partial bool RestartPending { get; set; }
    public ObservableCollection<string> Log { get; } = [];
    public bool HasLog => Log.Count > 0;

    [RelayCommand]
    private Task InstallSelected() => Task.CompletedTask;

    [RelayCommand]
    private void RestartAsAdmin() { }
}
