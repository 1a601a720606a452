/*
 * Routes messages posted by page script in the web view to native handlers, and answers them
 * through a JavaScript callback. JsCallRequest parses the JSON into a WebBridgeRequest and
 * dispatches on its action string. Each handler builds a WebBridgeResponse carrying the request's
 * invokeId, which JsCallResponse passes to bridgeCallbackHandler.call so the page can match each
 * reply to its call. Unknown actions get no reply. Any exception from parsing or from a handler is
 * logged with the raw message and swallowed, also without a reply.
 */
using System;
using System.Collections.Generic;
using Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GARTALIO;
using GARTALIO.Entities;

namespace WebApi
{
    public static class WebApiClient
    {
        public static void JsCallRequest(WebViewContainer container, string message)
        {
            try
            {
                var request = JsonConvert.DeserializeObject<WebBridgeRequest>(message);
                // Putting the literal first means a null action does not throw; it simply matches
                // no branch.
                if ("close".Equals(request.action))
                {
                    Close(container, request);
                }
                else if ("nav-back".Equals(request.action))
                {
                    NavBack(container, request);
                }
                else if ("on-event".Equals(request.action))
                {
                    OnEvent(container, request);
                }
                else if ("query-user-info".Equals(request.action))
                {
                    QueryUserInfo(container, request);
                }
                else if ("query-duobao-config".Equals(request.action))
                {
                    QueryDuobaoConfig(container, request);
                }
                else if ("duobao-pay".Equals(request.action))
                {
                    DuobaoPay(container, request);
                }
            }
            catch (Exception)
            {
                Debug.LogError("WebApi Request Error: " + message);
            }
        }
        
        private static void JsCallResponse(WebViewContainer container, WebBridgeResponse response)
        {
            // The serialized JSON is inlined as the call's argument, so the page receives it as an
            // object literal.
            container.webViewObject.EvaluateJS($"bridgeCallbackHandler.call({JsonConvert.SerializeObject(response)})");
        }

        #region WebApis

        private static void Close(WebViewContainer container, WebBridgeRequest request)
        {
            // Replies before closing, because Close destroys the object that also holds the web
            // view carrying the reply.
            JsCallResponse(container, WebBridgeResponse.Ok(request));
            container.Close();
        }

        private static void NavBack(WebViewContainer container, WebBridgeRequest request)
        {
            JsCallResponse(container, WebBridgeResponse.Ok(request));
            container.NavBack();
        }

        private static void OnEvent(WebViewContainer container, WebBridgeRequest request)
        {
            // data must contain eventId and eventData, with eventData a string-to-string map. A
            // missing key or a null data throws, which ends in the catch log with no reply.
            var eventId = request.data["eventId"].ToObject<string>();
            var eventData = request.data["eventData"].ToObject<Dictionary<string, string>>();
            GartaLioClient.CoreApi.OnEvent(eventId, eventData);
            
            JsCallResponse(container, WebBridgeResponse.Ok(request));
        }

        private static void QueryUserInfo(WebViewContainer container, WebBridgeRequest request)
        {
            // Sends the current UserData object itself, so all of its serialized fields reach the
            // page.
            JsCallResponse(container, WebBridgeResponse.Ok(request, UserData.Current));
        }

        private static void QueryDuobaoConfig(WebViewContainer container, WebBridgeRequest request)
        {
            var config = GartaLioClient.BusiApi.GetDuobaoConfig();
            // Copies four fields into a dictionary so that only these keys reach the page.
            var data = new Dictionary<string, object>
            {
                { "times", config.times },
                { "amount", config.amount },
                { "totalLimits", config.totalLimits },
                { "limits", config.limits }
            };
            JsCallResponse(container, WebBridgeResponse.Ok(request, data));
        }

        private static void DuobaoPay(WebViewContainer container, WebBridgeRequest request)
        {
            var success = GartaLioClient.BusiApi.PayDuobao();
            
            if (success)
            {
                GartaLioClient.CoreApi.OnEvent(XSEventId.TreasureJoin,
                    new Dictionary<string, string> { {"source", XSAdSource.TreasureJoin.ToString()} });
                JsCallResponse(container, WebBridgeResponse.Ok(request));
            }
            else
            {
                // This is the only place this client replies with an error status; the message is
                // built from the current money-mode text.
                JsCallResponse(container, WebBridgeResponse.Error(request,
                    $"{UserData.Current.GetMoneyModeText()}余额不足"));
            }

        }

        #endregion
    }
}
