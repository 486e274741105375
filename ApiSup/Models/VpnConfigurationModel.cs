namespace ApiSup.Models
{
    /// <summary>
    /// VPN credentials of the user.
    /// </summary>
    public class VpnConfigurationModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool JsonSuccess { get; set; }
        public bool Success { get; set; }
    }
}
