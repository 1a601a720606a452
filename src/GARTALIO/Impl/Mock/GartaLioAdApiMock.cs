using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Mock
{
    public class GartaLioAdApiMock : IXSSdkAdApi
    {
        private const string LogTag = "GartaLioAdApiMock";

        /// <summary>
        /// Reports "ad_over" at once, with no ad shown and no failure path. The reward for source
        /// is therefore granted before ShowAd returns.
        /// </summary>
        public void ShowAd(int source, string type)
        {
            var result = new XSAdResultData()
            {
                id = source, 
                type = type,
                source = source,
            };
            GartaLioCallback.MockCallback("ad_over", result);
        }

        public void OnGameWindowShow(int source, int mode)
        {
            Debug.Log("GartaLioAdApiMock.OnGameWindowShow");
        }

        public void OnGameWindowClose(int source, int mode)
        {
            Debug.Log("GartaLioAdApiMock.OnGameWindowClose");
        }

        public void TryFullVideo(int source)
        {
            Debug.Log("GartaLioAdApiMock.TryFullVideo");
        }
    }
}
