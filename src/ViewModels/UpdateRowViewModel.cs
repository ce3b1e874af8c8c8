using CommunityToolkit.Mvvm.ComponentModel;

namespace DriverGeek.ViewModels;

/// <summary>One driver update of the Updates view.</summary>
public partial class UpdateRowViewModel : ObservableObject
{
    public string Title { get; } = "";
    public string Version { get; } = "";
    public string Date { get; } = "";
    public string Badge { get; } = "";
    public string Note { get; } = "";
    public bool HasNote => Note.Length > 0;
    public bool CanInstall { get; }
    public string Reason { get; } = "";
    public bool HasReason => Reason.Length > 0;
    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
