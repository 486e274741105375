/*
 * Base payload: a Target.ModelType plus a JsonSuccess flag. Each subclass adds one result
 * property.
 */
namespace ApiSup.Responses
{
    public class CallbackMessage
    {
        public Target.ModelType ModelType { get; set; }
        public bool JsonSuccess { get; set; }
    }
}
