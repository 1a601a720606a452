/*
 * Serializable plain data record for one withdrawal entry, with no behaviour.
 */
using System;

namespace GARTALIO.Entities
{
    [Serializable]
    public class XSWithdrawRecord
    {
        public long id;
        public string date;
        public float amount;
        public int status;
        public string msg;
        public string info;
    }
}
