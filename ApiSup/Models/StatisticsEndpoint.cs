namespace ApiSup.Models
{
    /// <summary>
    /// Occasion on which statistics are sent.
    /// </summary>
    public enum StatisticsEndpoint
    {
        ScanComplete,
        Alive
    }
}
