/*
 * Answers IWindowsHost from the live system. Devices come from two WMI queries joined on device
 * ID, and updates and installs go through Windows Update Agent COM objects that are created by
 * ProgID and called through dynamic. Driver backups use the pnputil tool, and the restore point
 * setting comes from the registry. Each call opens its own session or query, so no state is shared
 * between calls.
 */
using System.Diagnostics;
using System.Management;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace DriverGeek.Services;

/// <summary>The real Windows: WMI, the Windows Update Agent (late bound) and pnputil.</summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsHost : IWindowsHost
{
    public IReadOnlyList<DeviceInfo> GetDevices(bool includeNonPresent)
    {
        // Holds the IDs of devices that Windows reports as present, compared without case so the
        // join below matches however each query cases them.
        var present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using (var entities = new ManagementObjectSearcher("SELECT DeviceID, Present FROM Win32_PnPEntity"))
            foreach (var entity in entities.Get())
                if (entity["Present"] is true && entity["DeviceID"] is string id)
                    present.Add(id);

        var devices = new List<DeviceInfo>();
        using var drivers = new ManagementObjectSearcher("SELECT DeviceName, DeviceClass, Manufacturer, DriverVersion, " +
            "DriverDate, IsSigned, InfName, HardWareID, DeviceID FROM Win32_PnPSignedDriver");
        foreach (var d in drivers.Get())
        {
            var isPresent = d["DeviceID"] is string id && present.Contains(id);
            // && binds tighter than ||, so a row is skipped when its device is absent and absent
            // devices were not asked for, or when the row has no device name at all.
            if (!isPresent && !includeNonPresent || d["DeviceName"] is not string name)
                continue;
            devices.Add(new DeviceInfo(name, d["DeviceClass"] as string ?? "", d["Manufacturer"] as string ?? "",
                d["DriverVersion"] as string ?? "",
                d["DriverDate"] is string date ? ManagementDateTimeConverter.ToDateTime(date) : null,
                d["IsSigned"] is true, d["InfName"] as string ?? "",
                d["HardWareID"] is string hardwareId ? [hardwareId] : [], isPresent));
        }
        return devices;
    }

    public IReadOnlyList<DriverUpdate> SearchDriverUpdates(bool includeOptional)
    {
        // BrowseOnly=0 leaves out the updates that Windows files as optional.
        var criteria = includeOptional ? "IsInstalled=0 and Type='Driver'" : "IsInstalled=0 and Type='Driver' and BrowseOnly=0";
        var updates = new List<DriverUpdate>();
        foreach (var u in Search(NewSession(), criteria))
        {
            string title = u.Title;
            // The version is taken from the title after its last " - ": the title "Vendor -
            // Display - 1.2.3" gives "1.2.3", and a title without the separator gives an empty
            // version.
            var cut = title.LastIndexOf(" - ", StringComparison.Ordinal);
            updates.Add(new DriverUpdate(u.Identity.UpdateID, title, u.Description ?? "", u.DriverHardwareID ?? "",
                cut < 0 ? "" : title[(cut + 3)..], (DateTime?)u.DriverVerDate, u.BrowseOnly));
        }
        return updates;
    }

    public bool SystemProtectionOn()
    {
        using var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\SystemRestore");
        // False when the key is missing, when RPSessionInterval is absent, not a DWORD or zero, or
        // when DisableSR is 1.
        return key?.GetValue("RPSessionInterval") is int interval && interval != 0 && key.GetValue("DisableSR") is not 1;
    }

    public void CreateRestorePoint(string description)
    {
        using var restore = new ManagementClass(@"\\.\root\default", "SystemRestore", null);
        using var args = restore.GetMethodParameters("CreateRestorePoint");
        args["Description"] = description;
        args["RestorePointType"] = 10; // DEVICE_DRIVER_INSTALL
        args["EventType"] = 100; // BEGIN_SYSTEM_CHANGE
        using var result = restore.InvokeMethod("CreateRestorePoint", args, null);
        if (Convert.ToUInt32(result["ReturnValue"]) is var code and not 0)
            throw new InvalidOperationException($"System Restore answered {code}.");
    }

    public void ExportDriver(string infName, string folder)
    {
        using var pnputil = Process.Start(new ProcessStartInfo("pnputil", ["/export-driver", infName, folder])
            { RedirectStandardOutput = true, CreateNoWindow = true })!;
        // The output is read to its end before waiting, so a full pipe cannot block pnputil while
        // this thread waits for it to exit.
        var output = pnputil.StandardOutput.ReadToEnd();
        pnputil.WaitForExit();
        if (pnputil.ExitCode != 0)
            throw new InvalidOperationException(output.Trim());
    }

    public bool Install(DriverUpdate update)
    {
        var session = NewSession();
        dynamic updates = Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.UpdateColl", true)!)!;
        // The update is searched for again by its ID in a fresh session, so it is installed only
        // if Windows Update still holds it.
        foreach (var u in Search(session, $"UpdateID='{update.Id}'"))
            updates.Add(u);
        if (updates.Count == 0)
            throw new InvalidOperationException("Windows Update no longer holds this update.");
        var downloader = session.CreateUpdateDownloader();
        downloader.Updates = updates;
        downloader.Download();
        var installer = session.CreateUpdateInstaller();
        installer.Updates = updates;
        var result = installer.Install();
        if ((int)result.ResultCode is not (2 or 3)) // orcSucceeded, orcSucceededWithErrors
            throw new InvalidOperationException($"Windows Update answered result code {result.ResultCode}.");
        return result.RebootRequired;
    }

    static dynamic NewSession() => Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.Session", true)!)!;

    /// <summary>
    /// The search runs only when enumeration starts; the COM collection is walked by index and its
    /// items are yielded one at a time.
    /// </summary>
    static IEnumerable<dynamic> Search(dynamic session, string criteria)
    {
        var found = session.CreateUpdateSearcher().Search(criteria).Updates;
        for (var i = 0; i < found.Count; i++)
            yield return found[i];
    }
}
