namespace ApiSup.Models
{
    /// <summary>
    /// Link to the label's update server.
    /// </summary>
    public class UpdateServerLink
    {
    }
}
