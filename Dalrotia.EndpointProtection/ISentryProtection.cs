/*
 * Declares remote control of sentry protection with status and alert events; Start and
 * EnableProtectionPermanently carry no security attribute, while Stop,
 * DisableProtectionPermanently and the AlertAction setter are Administrator-level.
 */
using MessageRpc.Net;

namespace Dalrotia.EndpointProtection
{
    public interface ISentryProtection
    {
        void Start();

        [Security(SecurityLevel.Administrator)]
        void Stop();

        bool IsActive();

        [Security(SecurityLevel.Administrator)]
        void DisableProtectionPermanently();

        void EnableProtectionPermanently();

        bool IsProtectionPermanentlyDisabled();

        SentryAlertAction AlertAction { get; [Security(SecurityLevel.Administrator)] set; }

        event System.EventHandler<ProtectionStatus> StatusChanged;
        event System.EventHandler<SentryProtectionAlert> OnSentryAlert;
    }
}
