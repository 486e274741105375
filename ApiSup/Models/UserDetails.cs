namespace ApiSup.Models
{
    /// <summary>
    /// Details of the signed-in user.
    /// </summary>
    public class UserDetails
    {
        public bool Success { get; set; }
    }
}
