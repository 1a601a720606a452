/*
 * Payload whose msg GartaLioCallback shows directly as a toast.
 */
namespace GARTALIO.Entities
{
    public class XSToastResultData
    {
        public string msg;
    }
}
