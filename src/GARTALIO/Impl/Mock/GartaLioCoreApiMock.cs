/*
 * Core API for platforms other than Android: events and notices go to the Unity log, checks always
 * pass, time comes from the device clock, and a user id is made once and kept in PlayerPrefs.
 */
using UnityEngine;
using GARTALIO.Contract;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioCoreApiMock : IXSSdkCoreApi
    {
        private const string LogTag = "GartaLioCoreApiMock";
        private const string KeyUserId = "mock-user-id";
        
        public void OnEvent(string eventId)
        {
            Debug.Log($"===============\n"+
                      $"{LogTag}.onEvent\n" +
                      $"eventId: {eventId}\n" +
                      $"===============\n");
        }

        public void OnEvent(string eventId, Dictionary<string, string> eventData)
        {
            var eventDataStr = JsonConvert.SerializeObject(eventData);
            Debug.Log($"===============\n"+
                      $"{LogTag}.onEvent\n" +
                      $"eventId: {eventId}\n" +
                      $"eventData: \n{eventDataStr}\n" +
                      $"===============\n");
        }

        public string GetUserId()
        {
            // GetString returns an empty string for a missing key, which the check below treats as
            // no id yet.
            var userId = PlayerPrefs.GetString(KeyUserId);
            
            if (string.IsNullOrEmpty(userId))
            {
                // A new Guid with the mock: prefix, saved so that later calls and runs return the
                // same id until PlayerPrefs is cleared.
                userId = "mock:" + Guid.NewGuid();
                PlayerPrefs.SetString(KeyUserId, userId);
            }
            return userId;
        }

        public void OnGameLoadOver()
        {
            Debug.Log(LogTag + ".OnGameLoadOver");
        }

        public void StartLocalPage(String pageName)
        {
            Debug.Log(LogTag + ".StartLocalPage : " + pageName);
        }

        public DateTimeOffset CurrentTime()
        {
            // Local time with the local offset, the same form the Android version builds from
            // native milliseconds.
            return DateTimeOffset.Now;
        }

        public bool IsNetworkAvailable()
        {
            return true;
        }

        public bool IsServiceReady()
        {
            return true;
        }
    }
}
