/*
 * Headless Avalonia tests of the settings view model: that values set through it reach the
 * settings file, that ScanDue follows each schedule preset's interval, and that a scan started by
 * showing the window notifies only when enabled.
 */
using Avalonia.Controls.Notifications;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using DriverGeek.Services;
using Xunit;

namespace DriverGeek.Tests;

public class SettingsTests
{
    [AvaloniaFact]
    public void Settings_changed_in_the_view_survive_a_new_load()
    {
        var machine = new Machine();
        var settings = machine.Vm.Settings;
        (settings.IncludeOptional, settings.NotifyOnUpdates, settings.IncludeNonPresent) = (false, false, true);
        settings.SelectedPreset = "Every week";

        // The file is read fresh, not taken from the view model, so this passes only if the
        // changes were written to disk without an explicit save.
        var loaded = Settings.Load(Path.Combine(machine.Folder, "settings.json"));
        Assert.Equal((false, false, true, "Every week"),
            (loaded.IncludeOptional, loaded.NotifyOnUpdates, loaded.IncludeNonPresent, loaded.Schedule));
    }

    [AvaloniaFact]
    public void A_scan_is_due_when_the_presets_interval_has_passed_since_the_last_one()
    {
        var now = new DateTime(2026, 3, 31, 12, 0, 0);
        bool Due(string preset, DateTime? lastScan) =>
            new Machine(settings: s => (s.Schedule, s.LastScan) = (preset, lastScan)).Vm.Settings.ScanDue(now);

        // "Off" is never due, even after a year, and no previous scan makes "Every day" due.
        // Twenty-three hours is short of a day, exactly seven days counts as a week, and thirty
        // days is not yet a month.
        Assert.False(Due("Off", now.AddYears(-1)));
        Assert.True(Due("Every day", null));
        Assert.False(Due("Every day", now.AddHours(-23)));
        Assert.True(Due("Every week", now.AddDays(-7)));
        Assert.False(Due("Every month", now.AddDays(-30)));
    }

    [AvaloniaTheory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task A_scheduled_scan_that_finds_updates_notifies_with_the_count(bool notify)
    {
        // A daily schedule last run two days ago is overdue, so showing the window starts the scan
        // awaited below.
        var machine = new Machine(settings: s => (s.Schedule, s.LastScan, s.NotifyOnUpdates) = ("Every day", DateTime.Now.AddDays(-2), notify));
        machine.Window.Show();
        await machine.Vm.ScanCommand.ExecutionTask!;
        // Flushes queued UI work so the notification cards exist in the visual tree before they
        // are read.
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(4, machine.Vm.Updates.Updates.Count);
        var shown = machine.Window.GetVisualDescendants().OfType<NotificationCard>().Select(c => ((Notification)c.Content!).Message);
        Assert.Equal(notify ? ["4 driver updates found. Nothing was installed."] : [], shown);
    }
}
