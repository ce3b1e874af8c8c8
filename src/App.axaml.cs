using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using DriverGeek.ViewModels;
using DriverGeek.Views;

namespace DriverGeek;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            desktop.MainWindow = CreateMainWindow();
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>The main window with its view model, as the program starts it.</summary>
    public static MainWindow CreateMainWindow() => new() { DataContext = new MainWindowViewModel() };
}
