/*
 * Declares a remote updater that starts an update from a given server, reports whether one is
 * running and when the last one succeeded, and raises status, result and reboot events, the first
 * two with strict event order.
 */
using System;

namespace Dalrotia.EndpointProtection
{
    public interface IUpdater
    {
        bool IsUpdateRunning();

        bool StartUpdate(string downloadServer, bool forceUpdate);

        DateTime LastSuccessfulUpdate();

        [MessageRpc.Net.Events(MessageRpc.Net.EventsOrder.Strict)]
        event System.EventHandler<UpdateStatus> StatusChanged;

        [MessageRpc.Net.Events(MessageRpc.Net.EventsOrder.Strict)]
        event System.EventHandler<UpdateResult> UpdateFinished;

        event System.EventHandler RebootNeeded;
    }
}
