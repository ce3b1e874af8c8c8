/*
 * Builds the main window at desktop start: on Windows it talks to the real system through
 * WindowsHost, elsewhere to StandInWindows over JSON files in the program's folder, with settings
 * loaded from the default file. CreateMainWindow is the single place that pairs the window with
 * its view model, so tests build the same window.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using DriverGeek.Services;
using DriverGeek.Stubs;
using DriverGeek.ViewModels;
using DriverGeek.Views;

namespace DriverGeek;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = CreateMainWindow(
                OperatingSystem.IsWindows() ? new WindowsHost() : new StandInWindows(AppContext.BaseDirectory),
                Settings.Load(Settings.DefaultFile));
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>The main window with its view model, as the program starts it.</summary>
    public static MainWindow CreateMainWindow(IWindowsHost host, Settings settings) =>
        new() { DataContext = new MainWindowViewModel(host, settings) };
}
