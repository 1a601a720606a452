/*
 * Declares core SDK calls: event reporting with or without data, the user id, a load-complete
 * notice, opening a local page, the current time, and network and service checks.
 */
using System;
using System.Collections.Generic;

namespace GARTALIO.Contract
{
    public interface IXSSdkCoreApi
    {
        void OnEvent(string eventId);
        void OnEvent(string eventId, Dictionary<string, string> eventData);
        string GetUserId();
        void OnGameLoadOver();
        void StartLocalPage(string pageName);
        DateTimeOffset CurrentTime();
        bool IsNetworkAvailable();
        bool IsServiceReady();
    }
}
