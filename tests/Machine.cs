using DriverGeek.Services;
using DriverGeek.Stubs;
using DriverGeek.ViewModels;
using DriverGeek.Views;

namespace DriverGeek.Tests;

/// <summary>The stand-in's data copied to a temp folder, settings in a temp file, and the main window as App builds it.</summary>
sealed class Machine
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("drivergeek-").FullName;
    public StandInWindows Host { get; }
    public MainWindow Window { get; }
    public MainWindowViewModel Vm => (MainWindowViewModel)Window.DataContext!;

    public Machine(bool systemProtection = true, Action<Settings>? settings = null)
    {
        foreach (var file in new[] { "machine.json", "windows-update.json" })
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(Folder, file));
        if (!systemProtection)
            Edit("machine.json", "\"SystemProtection\": true", "\"SystemProtection\": false");
        Host = new StandInWindows(Folder);
        var saved = Settings.Load(Path.Combine(Folder, "settings.json"));
        // Backups go into the temp folder, which is where the install tests look for them.
        saved.BackupPath = Path.Combine(Folder, "backups");
        settings?.Invoke(saved);
        Window = App.CreateMainWindow(Host, saved);
    }

    public void Edit(string file, string from, string to) =>
        File.WriteAllText(Path.Combine(Folder, file), File.ReadAllText(Path.Combine(Folder, file)).Replace(from, to));
}
