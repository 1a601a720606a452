using Newtonsoft.Json;
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace GARTALIO.Impl.Android
{
    /// <summary>
    /// AndroidJavaClass is created on construction and works only in the Android player, so
    /// GartaLioClient builds this type only on Android.
    /// </summary>
    public class GartaLioAdApiAndroid : IXSSdkAdApi
    {
        private readonly AndroidJavaClass _ajc = new AndroidJavaClass("com.dorbero.android.xsbusi.XSAdSdk");
        
        /// <summary>
        /// Both ad_id and ad_source carry source. The result returns as "ad_over" to
        /// GartaLioCallback, where ad_id picks the reward.
        /// </summary>
        public void ShowAd(int source, string type)
        {
            var config = new XSAdConfig
            {
                id = source,
                type = type,
                source = source,
            };
            var dataJson = JsonConvert.SerializeObject(config);
            _ajc.CallStatic("showAd", dataJson);
        }

        public void OnGameWindowShow(int source, int mode)
        {
            _ajc.CallStatic("onGameWindowShow", source, mode);
        }

        public void OnGameWindowClose(int source, int mode)
        {
            _ajc.CallStatic("onGameWindowClose", source, mode);
        }

        public void TryFullVideo(int source)
        {
            _ajc.CallStatic("tryFullVideo", source);
        }
    }
}
