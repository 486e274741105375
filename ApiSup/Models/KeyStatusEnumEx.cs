namespace ApiSup.Models
{
    /// <summary>
    /// Status of a licence key.
    /// </summary>
    public enum KeyStatusEnumEx
    {
        KeyBadFormat,
        KeyFree,
        KeyInvalid
    }
}
