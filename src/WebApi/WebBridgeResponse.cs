/*
 * The reply sent back to the page. The factories copy the request's invokeId so the page can pair
 * each reply with its call.
 */
using System;

namespace WebApi
{
    [Serializable]
    public class WebBridgeResponse
    {
        public const int STATUS_OK = 0;
        public const int STATUS_ERROR = 1;
        
        public string invokeId;
        public int status;
        public string message;
        public object data;
        
        public static WebBridgeResponse Ok(WebBridgeRequest request)
        {
            // Status 0 with message OK. data stays null and is written as null under Json.NET's
            // default settings.
            return new WebBridgeResponse {invokeId = request.invokeId, status = STATUS_OK, message = "OK"};
        }

        public static WebBridgeResponse Ok(WebBridgeRequest request, object data)
        {
            return new WebBridgeResponse {invokeId = request.invokeId, status = STATUS_OK, message = "OK", data = data};
        }

        public static WebBridgeResponse Error(WebBridgeRequest request, string message)
        {
            // Status 1 with the caller's message and no data.
            return new WebBridgeResponse {invokeId = request.invokeId, status = STATUS_ERROR, message = message};
        }
    }
}
