/*
 * Serializable response holding a result code, a message and a refresh flag.
 */
using System;

namespace GARTALIO.Entities
{
    [Serializable]
    public class XSWithdrawResultData
    {
        public int code;
        public string msg;
        public bool refresh;
    }   
}
