namespace Dalrotia.EndpointProtection
{
    #region Firewall
    /// <summary>
    /// Protocol version as defined by IANA: http://www.iana.org/assignments/protocol-numbers/protocol-numbers.xml.
    /// </summary>
    public enum IanaProtocol
    {
        /// <summary>
        /// TCP protocol
        /// </summary>
        Tcp = 6,
        /// <summary>
        /// UDP protocol
        /// </summary>
        Udp = 17
    }

    /// <summary>
    /// Describes action being performed by a rule
    /// </summary>
    public enum RuleAction
    {
        /// <summary>
        /// permit action
        /// </summary>
        Permit = 1,
        /// <summary>
        /// Block action
        /// </summary>
        Block = 2,
        /// <summary>
        /// Permit once action
        /// </summary>
        PermitOnce = 3,
        /// <summary>
        /// Block once action
        /// </summary>
        BlockOnce = 4,
        /// <summary>
        /// Permit once action
        /// </summary>
        [System.Obsolete("This value is EOL since 2024-12-31. It will be removed.")]
        PermiteOnce = 3
    }

    /// <summary>
    /// Describes type of the rule
    /// </summary>
    public enum RuleType
    {
        /// <summary>
        /// Application or process based rule
        /// </summary>
        AppType = 1,

        /// <summary>
        /// general rules that apply for any application/process
        /// </summary>
        UndefinedType = 100
    }

    /// <summary>
    /// Source of the rule
    /// </summary>
    public enum RuleSource
    {
        /// <summary>
        /// User defined rule
        /// </summary>
        User = 1,
        /// <summary>
        /// Built-in rule (generated based on settings)
        /// </summary>
        Firewall = 2
    }

    /// <summary>
    /// Category of the application, represented by a rule
    /// </summary>
    public enum RuleApplicationCategory
    {
        /// <summary>
        /// Application runs at system level
        /// </summary>
        SystemCategory = 1,
        /// <summary>
        /// Application runs at user level
        /// </summary>
        UserCategory = 2
    }
    #endregion Firewall
}
