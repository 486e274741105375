namespace ApiSup.Models
{
    /// <summary>
    /// The user's address as the server sees it.
    /// </summary>
    public class IpCountryModel
    {
    }
}
