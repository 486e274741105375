/*
 * Adds a Success flag and message text, which StatisticFile's callback logs. A null callback is
 * logged as a failure.
 */
using System;
using System.Net.Http;
using ApiSup.Models;

namespace ApiSup.Responses
{
    public class CallbackMessageStatistics : CallbackMessage
    {
        public Boolean Success { get; set; }
        public String Message { get; set; }
    }
}
