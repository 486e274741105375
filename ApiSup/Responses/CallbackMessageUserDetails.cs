/*
 * Extends CallbackMessage with one UserDetails result value.
 */
using System.Net.Http;
using ApiSup.Models;

namespace ApiSup.Responses
{
    public class CallbackMessageUserDetails : CallbackMessage
    {
        public UserDetails UserDetailsMessage { get; set; }
    }
}
