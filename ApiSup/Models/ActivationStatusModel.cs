namespace ApiSup.Models
{
    /// <summary>
    /// Answer to a licence activation.
    /// </summary>
    public class ActivationStatusModel
    {
        public bool Success { get; set; }
    }
}
