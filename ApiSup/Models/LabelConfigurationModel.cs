namespace ApiSup.Models
{
    /// <summary>
    /// Configuration of the label.
    /// </summary>
    public class LabelConfigurationModel
    {
    }
}
