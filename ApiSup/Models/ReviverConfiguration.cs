namespace ApiSup.Models
{
    /// <summary>
    /// Configuration of the licence that the server keeps for a key.
    /// </summary>
    public class ReviverConfiguration
    {
        public string ActivationDate { get; set; }
        public string Batch { get; set; }
        public string Canceled { get; set; }
        public string CountryCode { get; set; }
        public string ExpirationDate { get; set; }
        public string Duration { get; set; }
        public string IpAddress { get; set; }
        public string Key { get; set; }
        public string SoftReset { get; set; }
        public string Mark { get; set; }
    }
}
