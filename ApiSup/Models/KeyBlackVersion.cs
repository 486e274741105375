namespace ApiSup.Models
{
    /// <summary>
    /// Whether the key, or the update, is allowed.
    /// </summary>
    public class KeyBlackVersion
    {
        public bool Allowed { get; set; }
    }
}
