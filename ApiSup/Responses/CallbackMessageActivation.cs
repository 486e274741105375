/*
 * Holds an activation result model together with a JsonSuccess flag. It stands apart from the
 * CallbackMessage hierarchy.
 */
using System.Net.Http;
using ApiSup.Models;

namespace ApiSup.Responses
{
    public class CallbackMessageActivation
    {
        public ActivationStatusModel KeyActivateModel { get; set; }
        public bool JsonSuccess { get; set; }
    }
}
