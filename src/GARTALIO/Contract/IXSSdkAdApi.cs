/*
 * Declares ad calls: showing an ad by source and type, window show and close notices, and a
 * full-video attempt.
 */
namespace GARTALIO.Contract
{
    public interface IXSSdkAdApi
    {
        void ShowAd(int source, string type);
        void OnGameWindowShow(int source, int mode);
        void OnGameWindowClose(int source, int mode);
        void TryFullVideo(int source);
    }
}
