namespace ApiSup.Models
{
    /// <summary>
    /// The licence the user enters.
    /// </summary>
    public class LicenseActivationUserParams
    {
        public string License { get; set; }
    }
}
