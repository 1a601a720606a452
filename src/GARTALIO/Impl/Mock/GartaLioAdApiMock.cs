/*
 * Ad API for platforms other than Android: ShowAd reports a finished ad at once, and the window
 * and full-video calls only log.
 */
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioAdApiMock : IXSSdkAdApi
    {
        private const string LogTag = "GartaLioAdApiMock";

        public void ShowAd(int source, string type)
        {
            var result = new XSAdResultData()
            {
                id = source, 
                type = type,
                source = source,
            };
            // Delivered synchronously, so HandleAdOverReward has granted the reward before ShowAd
            // returns; as in the Android request, id is the source.
            GartaLioCallback.MockCallback(XSAction.AdOver, result);
        }

        public void OnGameWindowShow(int source, int mode)
        {
            Debug.Log(LogTag + ".OnGameWindowShow");
        }

        public void OnGameWindowClose(int source, int mode)
        {
            Debug.Log(LogTag + ".OnGameWindowClose");
        }

        public void TryFullVideo(int source)
        {
            Debug.Log(LogTag + ".TryFullVideo");
        }
    }
}
