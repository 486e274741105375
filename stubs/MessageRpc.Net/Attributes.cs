// Stand-in for the MessageRpc.Net library, the maker's RPC layer, which is not served:
// only the attribute types that the endpoint-protection contract uses. Each keeps what it is
// given, so that the contract's security and delivery rules can be read back by reflection.
using System;

namespace MessageRpc.Net
{
    /// <summary>
    /// Rights a caller needs for a call.
    /// </summary>
    public enum SecurityLevel
    {
        User,
        Administrator,
        System
    }

    /// <summary>
    /// Order in which the events of a member are delivered.
    /// </summary>
    public enum EventsOrder
    {
        Weak,
        Strict
    }

    /// <summary>
    /// Marks a call with the rights, and optionally the permission, a caller needs.
    /// </summary>
    public class SecurityAttribute : Attribute
    {
        public SecurityAttribute(SecurityLevel level)
        {
            Level = level;
        }

        public SecurityAttribute(SecurityLevel level, string permission)
            : this(level)
        {
            Permission = permission;
        }

        public SecurityLevel Level { get; }

        public string Permission { get; }
    }

    /// <summary>
    /// Marks an interface of which each client holds an instance of its own.
    /// </summary>
    public class SupportMultipleInstancesAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks an event with the order in which it is delivered.
    /// </summary>
    public class EventsAttribute : Attribute
    {
        public EventsAttribute(EventsOrder order)
        {
            Order = order;
        }

        public EventsOrder Order { get; }
    }

    /// <summary>
    /// Marks a call with how long its caller waits for the answer.
    /// </summary>
    public class ResponseTimeoutAttribute : Attribute
    {
        public ResponseTimeoutAttribute(int milliseconds)
        {
            Milliseconds = milliseconds;
        }

        public int Milliseconds { get; }
    }

    /// <summary>
    /// Adds text to a call's generated documentation.
    /// </summary>
    public class EppDocumentationAttribute : Attribute
    {
        public string Documentation { get; set; }
    }
}
