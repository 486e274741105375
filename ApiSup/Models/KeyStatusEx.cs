namespace ApiSup.Models
{
    /// <summary>
    /// Status of a licence key as the server answers it.
    /// </summary>
    public class KeyStatusEx
    {
        public KeyStatusEnumEx Status { get; set; }
    }
}
