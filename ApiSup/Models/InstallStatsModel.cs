namespace ApiSup.Models
{
    /// <summary>
    /// Statistics posted at install.
    /// </summary>
    public class InstallStatsModel
    {
    }
}
