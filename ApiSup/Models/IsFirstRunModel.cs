namespace ApiSup.Models
{
    /// <summary>
    /// Whether this is the first run of the key or device.
    /// </summary>
    public class IsFirstRunModel
    {
        public bool Success { get; set; }
    }
}
