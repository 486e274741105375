namespace ApiSup.Models
{
    /// <summary>
    /// The user's address behind the VPN as the server sees it.
    /// </summary>
    public class IpCountryModelVirtual
    {
    }
}
