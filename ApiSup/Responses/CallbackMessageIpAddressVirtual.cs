/*
 * Extends CallbackMessage with one IpCountryModelVirtual result value.
 */
using System.Net.Http;
using ApiSup.Models;

namespace ApiSup.Responses
{
    public class CallbackMessageIpAddressVirtual : CallbackMessage
    {
        public IpCountryModelVirtual IpCountryModelVirtualMessage { get; set; }
    }
}
