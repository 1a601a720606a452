/*
 * Serializable response for a bind request, holding only a code and message.
 */
namespace GARTALIO.Entities
{
    [System.Serializable]
    public class XSWxBindResultData
    {
        public int code;
        public string msg;
    }
}
