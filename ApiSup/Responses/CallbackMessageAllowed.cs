/*
 * Extends CallbackMessage with one KeyBlackVersion result value.
 */
using ApiSup.Models;

namespace ApiSup.Responses
{
    public class CallbackMessageAllowed : CallbackMessage
    {
        public KeyBlackVersion KeyBlackVersionValue { get; set; }
    }
}
