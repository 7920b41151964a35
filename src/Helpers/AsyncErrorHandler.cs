/*
 * Exposes a static handler that accepts an exception and takes no action on it.
 */
using System;
using System.Net.Http;

namespace SolmeZa.Helpers
{
    public static class AsyncErrorHandler
    {
        public static void HandleException(Exception exception)
        {
            
        }
    }
}
