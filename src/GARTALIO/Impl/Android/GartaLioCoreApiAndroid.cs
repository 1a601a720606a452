/*
 * Forwards core SDK calls to static methods of one Java class: event logging, user id, load and
 * page notices, time, and readiness checks. The event overload that takes data serializes the
 * dictionary to one JSON string and passes it as a second string argument.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;

namespace GARTALIO.Impl.Android
{
    public class GartaLioCoreApiAndroid : IXSSdkCoreApi
    {
        /// <summary>
        /// Created with each instance; Java method names are passed as strings and must match the
        /// Java side.
        /// </summary>
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.dorbero.android.xsbusi.GartaLio");

        public void OnEvent(string eventId)
        {
            _ajc.CallStatic("onEvent", eventId);
        }

        public void OnEvent(string eventId, Dictionary<string, string> eventData)
        {
            // A null dictionary serializes to the text null rather than failing.
            var eventDataStr = JsonConvert.SerializeObject(eventData);
            _ajc.CallStatic("onEvent", eventId, eventDataStr);
        }

        public string GetUserId()
        {
            return _ajc.CallStatic<string>("getUserId");
        }

        public void OnGameLoadOver()
        {
            _ajc.CallStatic("onGameLoadOver");
        }

        public void StartLocalPage(String pageName)
        {
            _ajc.CallStatic("startLocalPage", pageName);
        }

        public DateTimeOffset CurrentTime()
        {
            // Native returns Unix milliseconds. ToLocalTime keeps the instant and sets the local
            // zone's offset at that instant, daylight saving included.
            var timestamp = _ajc.CallStatic<long>("currentTime");
            return DateTimeOffset.FromUnixTimeMilliseconds(timestamp)
                .ToLocalTime();
        }

        public bool IsNetworkAvailable()
        {
            return _ajc.CallStatic<bool>("isNetworkAvailable");
        }

        public bool IsServiceReady()
        {
            return _ajc.CallStatic<bool>("isServiceReady");
        }
    }
}
