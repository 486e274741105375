namespace ApiSup.Models
{
    /// <summary>
    /// Whether the product is registered, and at which level.
    /// </summary>
    public class IsRegisteredModel
    {
        public bool IsRegistered { get; set; }
        public bool JsonSuccess { get; set; }
        public int RegistrationLevel { get; set; }
    }
}
