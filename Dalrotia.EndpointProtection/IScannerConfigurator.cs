/*
 * Declares remote scanner exclusion lists for paths and processes; each list is read without a
 * security attribute and changed one string at a time through Administrator-level add and remove
 * methods, with a parameterless ConfigurationChanged event.
 */
using System.Collections.Generic;
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    public interface IScannerConfigurator
    {
        List<string> GetExcludedPaths();

        [Security(SecurityLevel.Administrator)]
        void AddExcludedPath(string path);

        [Security(SecurityLevel.Administrator)]
        void RemoveExcludedPath(string path);

        List<string> GetExcludedProcesses();

        [Security(SecurityLevel.Administrator)]
        void AddExcludedProcess(string process);

        [Security(SecurityLevel.Administrator)]
        void RemoveExcludedProcess(string process);

        event System.EventHandler ConfigurationChanged;
    }
}
