/*
 * Holds a KeyStatusEx result together with a JsonSuccess flag. It is not derived from
 * CallbackMessage.
 */
using System.Net.Http;
using ApiSup.Models;
using Newtonsoft.Json;

namespace ApiSup.Responses
{
    public class CallbackLicenseStatus
    {
        public KeyStatusEx KeyStatusExMessage { get; set; }
        public bool JsonSuccess { get; set; }
    }
}
