using Avalonia.Controls;

namespace DriverGeek.Views;

public partial class MainWindow : Window
{
    /// <summary>The header with Scan, and the Drivers, Updates and Settings tabs.</summary>
    public MainWindow() => InitializeComponent();
}
