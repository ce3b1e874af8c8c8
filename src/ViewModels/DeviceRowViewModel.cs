namespace DriverGeek.ViewModels;

/// <summary>One device of the Drivers view.</summary>
public class DeviceRowViewModel
{
    public string Name { get; } = "";
    public bool IsBootCritical { get; }
    public bool IsUnsigned { get; }
    public string Detail { get; } = "";
    public string DriverVersion { get; } = "";
    public string DriverDate { get; } = "";
    public string AgeText { get; } = "";
    public string Status { get; } = "";
}
