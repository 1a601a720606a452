/*
 * Picks one set of SDK API objects for the process: native-backed ones in the Android player, and
 * the in-process ones on every other platform, the Unity Editor included.
 */
using UnityEngine;
using GARTALIO.Contract;
using GARTALIO.Impl.Android;
using GARTALIO.Impl.Mock;

namespace GARTALIO
{
    public static class GartaLioClient
    {
        public static readonly IXSSdkCoreApi CoreApi;
        public static readonly IXSSdkAdApi AdApi;
        public static readonly IXSSdkBusiApi BusiApi;
        
        /// <summary>
        /// Runs once, before the first use of any field; all three fields always come from the same
        /// branch.
        /// </summary>
        static GartaLioClient()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                CoreApi = new GartaLioCoreApiAndroid();
                AdApi = new GartaLioAdApiAndroid();
                BusiApi = new GartaLioBusiApiAndroid();
            }
            else
            {
                CoreApi = new GartaLioCoreApiMock();
                AdApi = new GartaLioAdApiMock();
                BusiApi = new GartaLioBusiApiMock();
            }

        }
    }
}
