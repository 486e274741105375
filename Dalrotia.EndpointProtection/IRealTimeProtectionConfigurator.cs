/*
 * Declares the remote contract for real-time protection settings: bool switches, archive settings,
 * the filtered file extension list, and path or name lists of persistent protected processes,
 * trusted processes, protected pipes, and files and registry keys protected from modification.
 * Most setters and mutating methods carry the Administrator security level, while reads carry
 * none. Two parameterless events, ConfigurationChanged and BehaviorExclusionListChanged, are
 * declared for change notification.
 */
using System;
using System.Collections.Generic;
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Each bool switch pairs a getter with no attribute and a setter marked Administrator, so
    /// reading a setting and changing it are declared at different security levels.
    /// </summary>
    public interface IRealTimeProtectionConfigurator
    {
        bool IsHostsFileProtectionEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsQuarantineEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsSystemCleanupEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsScanNetworkDrivesEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsProcessProtectionEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsFileProtectionEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsBehaviorDetectionsEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsProtectionCloudScanEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsUrlCloudScanEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        bool IsNamedPipeProtectionEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        ArchivesSettings ArchiveSettings { get; [Security(SecurityLevel.Administrator)] set; }

        /// <summary>
        /// Unlike the other switches, this setter is marked with the User security level instead of
        /// Administrator.
        /// </summary>
        bool IsFileAccessBlockedNotificationEnabled { get; [Security(SecurityLevel.User)] set; }

        /// <summary>
        /// Replaces the filtered extension list as a whole rather than adding or removing single
        /// entries; GetDefaultFilteredFileExtensions returns a list of the same type, which a
        /// caller can pass back here to restore the defaults.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        void SetFilteredFileExtensions(List<string> extensions);
        List<string> GetFilteredFileExtensions();
        List<string> GetDefaultFilteredFileExtensions();

        /// <summary>
        /// Persistent protected processes are identified by path; add and remove take the same path
        /// string that IsPersistentProtectedProcess checks and GetPersistentProtectedProcesses
        /// lists.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        void AddPersistentProtectedProcess(string path);

        [Security(SecurityLevel.Administrator)]
        void RemovePersistentProtectedProcess(string path);
        bool IsPersistentProtectedProcess(string path);
        List<string> GetPersistentProtectedProcesses();

        /// <summary>
        /// Trusted processes are also identified by path string, but unlike the persistent
        /// protected list there is no single-path query, only the full list.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        void AddTrustedProcess(string path);

        [Security(SecurityLevel.Administrator)]
        void RemoveTrustedProcess(string path);
        List<string> GetTrustedProcesses();

        /// <summary>
        /// Protected pipes are identified by a pipe name string; add and remove are
        /// Administrator-level, while reading the list is not.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        void AddProtectedPipe(string pipe);

        [Security(SecurityLevel.Administrator)]
        void RemoveProtectedPipe(string pipe);
        List<string> GetProtectedPipes();

        /// <summary>
        /// The documentation attribute asks for a full file path; GetPathsProtectedFromModification
        /// returns the stored paths as plain strings.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        [EppDocumentation(Documentation = "(Full file path is expected, for example " +
            @"\\ \textHighlight{C:\textbackslash Windows\textbackslash System32\textbackslash Drivers\textbackslash myDriver.sys})")]
        void ProtectPathFromModification(string path);

        [Security(SecurityLevel.Administrator)]
        [EppDocumentation(Documentation = "(Full file path is expected, for example " +
            @"\\ \textHighlight{C:\textbackslash Windows\textbackslash System32\textbackslash Drivers\textbackslash myDriver.sys})")]
        void UnprotectPathFromModification(string path);
        /// <summary>
        /// Marked obsolete; returns ProtectedItem objects, whereas
        /// GetPathsProtectedFromModification returns plain path strings.
        /// </summary>
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        List<ProtectedItem> GetProtectedPaths();
        List<string> GetPathsProtectedFromModification();

        /// <summary>
        /// The documentation attribute asks for a full registry key path beginning with the hive
        /// name; GetRegistryKeysProtectedFromModification returns the stored keys as strings.
        /// </summary>
        [Security(SecurityLevel.Administrator)]
        [EppDocumentation(Documentation = "(Full registry path is expected, for example " +
            @"\\ \textHighlight{HKEY_LOCAL_MACHINE\textbackslash SYSTEM\textbackslash CurrentControlSet\textbackslash Services\textbackslash myDriver})")]
        void ProtectRegistryKeyFromModification(string path);

        [Security(SecurityLevel.Administrator)]
        [EppDocumentation(Documentation = "(Full registry path is expected, for example " +
            @"\\ \textHighlight{HKEY_LOCAL_MACHINE\textbackslash SYSTEM\textbackslash CurrentControlSet\textbackslash Services\textbackslash myDriver})")]
        void UnprotectRegistryKeyFromModification(string path);
        /// <summary>
        /// Marked obsolete; returns ProtectedItem objects, whereas
        /// GetRegistryKeysProtectedFromModification returns plain key strings.
        /// </summary>
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        List<ProtectedItem> GetProtectedRegistryKeys();
        List<string> GetRegistryKeysProtectedFromModification();

        /// <summary>
        /// Takes the exclusion as a string, while GetBehaviorExclusionList returns
        /// BehaviorExclusionItem objects; this member carries no security attribute.
        /// </summary>
        void RemoveFromBehaviorExclusionList(string exclusionInfo);
        List<BehaviorExclusionItem> GetBehaviorExclusionList();

        //DEPRECATED - obsolete since EPP 2024
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        [Security(SecurityLevel.Administrator)]
        void AddPathToProtectionList(string path, AccessControlList rights);
        /// <summary>
        /// Obsolete removal counterpart of AddPathToProtectionList, which took an
        /// AccessControlList; ProtectPathFromModification takes only a path.
        /// </summary>
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        [Security(SecurityLevel.Administrator)]
        void RemovePathFromProtectionList(string path);

        /// <summary>
        /// Obsolete; takes the full key path together with an AccessControlList, unlike
        /// ProtectRegistryKeyFromModification, which takes only the path.
        /// </summary>
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        [Security(SecurityLevel.Administrator)]
        void AddRegistryKeyToProtectionList(string fullKeyPath, AccessControlList rights);

        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        [Security(SecurityLevel.Administrator)]
        void RemoveRegistryKeyFromProtectionList(string fullKeyPath);

        /// <summary>
        /// Obsolete switch whose setter still carries the Administrator security level.
        /// </summary>
        [Obsolete("This member is EOL since 2024-12-31. It will be removed.")]
        bool IsRansomwareProtectionEnabled { get; [Security(SecurityLevel.Administrator)] set; }

        /// <summary>
        /// Both events use plain EventArgs, so a listener learns only that something changed and
        /// must call the getters again to read the new values.
        /// </summary>
        event System.EventHandler ConfigurationChanged;
        event System.EventHandler BehaviorExclusionListChanged;

    }
}
