namespace ApiSup.Models
{
    /// <summary>
    /// The licence posted for activation.
    /// </summary>
    public class KeyActivateModel
    {
        public string License { get; set; }
    }
}
