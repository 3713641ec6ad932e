// Stand-in for the Windows Runtime battery and system diagnostics (Windows.Devices.Power,
// Windows.System.Diagnostics) read by the diagnostics reports; both are Windows devices. Here no battery is
// present and the physical memory size is not known (0).
namespace Windows.Devices.Power
{
    public enum BatteryStatus
    {
        NotPresent = 0,
    }

    public sealed class BatteryReport
    {
        public BatteryStatus Status => BatteryStatus.NotPresent;
    }

    public sealed class Battery
    {
        public static Battery AggregateBattery { get; } = new Battery();

        public BatteryReport GetReport()
        {
            return new BatteryReport();
        }
    }
}

namespace Windows.System.Diagnostics
{
    public sealed class SystemMemoryUsageReport
    {
        public ulong TotalPhysicalSizeInBytes => 0;
    }

    public sealed class SystemMemoryUsage
    {
        public SystemMemoryUsageReport GetReport()
        {
            return new SystemMemoryUsageReport();
        }
    }

    public sealed class SystemDiagnosticInfo
    {
        public static SystemDiagnosticInfo GetForCurrentSystem()
        {
            return new SystemDiagnosticInfo();
        }

        public SystemMemoryUsage MemoryUsage { get; } = new SystemMemoryUsage();
    }
}
