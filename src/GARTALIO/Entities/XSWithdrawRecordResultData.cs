/*
 * Serializable response pairing a code and message with a list of withdrawal records.
 */
using System;
using System.Collections.Generic;

namespace GARTALIO.Entities
{
    [Serializable]
    public class XSWithdrawRecordResultData
    {
        public int code;
        public string msg;
        public List<XSWithdrawRecord> data;
    }
}
