/*
 * An incoming page call: an invokeId echoed back in the reply, an action name, and free-form JSON
 * data.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WebApi
{
    [Serializable]
    public class WebBridgeRequest
    {
        public string invokeId;
        public string action;
        public JObject data;
    }
}
