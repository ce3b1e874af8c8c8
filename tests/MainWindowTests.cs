/*
 * Checks that the main window has Drivers, Updates and Settings tabs, each showing its view bound
 * to the matching view model. The assembly attribute makes the headless test runner build App
 * through TestApp.
 */
using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.VisualTree;
using DriverGeek.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(DriverGeek.Tests.TestApp))]

namespace DriverGeek.Tests;

public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

public class MainWindowTests
{
    [AvaloniaFact]
    public void Main_window_shows_the_three_views_each_with_its_view_model()
    {
        var machine = new Machine();
        var (window, vm) = (machine.Window, machine.Vm);
        window.Show();
        var tabs = window.GetVisualDescendants().OfType<TabControl>().Single();
        UserControl Shown(int tab)
        {
            tabs.SelectedIndex = tab;
            // Runs queued UI work so the newly selected tab's content exists before the visual
            // tree is searched.
            Dispatcher.UIThread.RunJobs();
            return tabs.GetVisualDescendants().OfType<UserControl>().Single();
        }
        // The test checks the tab order, not only the names.
        Assert.Equal(["Drivers", "Updates", "Settings"], tabs.Items.Cast<TabItem>().Select(t => t.Header));
        Assert.Same(vm.Drivers, Assert.IsType<DriversView>(Shown(0)).DataContext);
        Assert.Same(vm.Updates, Assert.IsType<UpdatesView>(Shown(1)).DataContext);
        Assert.Same(vm.Settings, Assert.IsType<SettingsView>(Shown(2)).DataContext);
    }
}
