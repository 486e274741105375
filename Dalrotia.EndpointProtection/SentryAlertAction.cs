using System;

namespace Dalrotia.EndpointProtection
{
    /// <summary>
    /// Action to be scheduled by SentryProtection after alert recognition:<br />
    /// - Report only<br />
    /// - Block and remediate<br />
    /// </summary>
    public enum SentryAlertAction
    {
        /// <summary>Block and Remediate</summary>
        BlockAndRemediate = 0,

        /// <summary>Report only</summary>
        ReportOnly        = 1
    }
}
