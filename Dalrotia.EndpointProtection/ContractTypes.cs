namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Settings for scanning inside archives.
    /// </summary>
    public class ArchivesSettings
    {
    }

    /// <summary>
    /// A path or registry key protected from modification.
    /// </summary>
    public class ProtectedItem
    {
    }

    /// <summary>
    /// An entry of the behavior exclusion list.
    /// </summary>
    public class BehaviorExclusionItem
    {
    }

    /// <summary>
    /// Access rights given with a protected path or registry key.
    /// </summary>
    public class AccessControlList
    {
    }

    /// <summary>
    /// Information about a scan session.
    /// </summary>
    public class ScanSessionInfo
    {
    }

    /// <summary>
    /// Configuration a scan runs with.
    /// </summary>
    public class ScanConfiguration
    {
    }

    /// <summary>
    /// A file that a scan finished.
    /// </summary>
    public class FileItem
    {
    }

    /// <summary>
    /// Malware that a scan found.
    /// </summary>
    public class MalwareItem
    {
    }

    /// <summary>
    /// A remediation that a scan finished.
    /// </summary>
    public class RemediationItem
    {
    }

    /// <summary>
    /// Statistics of a finished scan session.
    /// </summary>
    public class ScanStatistic
    {
    }

    /// <summary>
    /// A USB device that arrived.
    /// </summary>
    public class UsbDeviceItem
    {
    }

    /// <summary>
    /// A process that started.
    /// </summary>
    public class ProcessInfoOnStart
    {
    }

    /// <summary>
    /// A process that exited.
    /// </summary>
    public class ProcessInfoOnExit
    {
    }

    /// <summary>
    /// An alert raised by sentry protection.
    /// </summary>
    public class SentryProtectionAlert
    {
    }

    /// <summary>
    /// Status of a running update.
    /// </summary>
    public class UpdateStatus
    {
    }
}
