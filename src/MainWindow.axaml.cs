using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using DriverGeek.ViewModels;

namespace DriverGeek.Views;

public partial class MainWindow : Window
{
    /// <summary>The header with Scan, and the Drivers, Updates and Settings tabs; scheduled scans start when it opens.</summary>
    public MainWindow()
    {
        InitializeComponent();
        Opened += (_, _) => ((MainWindowViewModel)DataContext!).StartSchedule(new WindowNotificationManager(this));
    }
}
