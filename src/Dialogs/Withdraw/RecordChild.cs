/*
 * Fills one withdrawal record row with its date, amount with a currency suffix, status message and
 * info text. The status text is colored by status code.
 */
using UnityEngine;
using UnityEngine.UI;
using GARTALIO.Entities;

namespace Dialogs.Withdraw
{
    public class RecordChild : MonoBehaviour
    {
        public Color colorStatusPass;
        public Color colorStatusDoing;
        public Color colorStatusRefuse;

        private Transform _objDate;
        private Transform _objAmount;
        private Transform _objStatus;
        private Transform _objMessage;

        private XSWithdrawRecord _record;

        // Use this for initialization
        void Awake()
        {
            _objDate = transform.Find("Background/Date");
            _objStatus = transform.Find("Background/Status");
            _objAmount = transform.Find("Background/Amount");
            _objMessage = transform.Find("Background/Message");
        }

        public void SetupData(XSWithdrawRecord record)
        {
            _record = record;
            UpdateDisplay();
        }

        void UpdateDisplay()
        {
            _objDate.GetComponent<Text>().text = _record.date;
            _objAmount.GetComponent<Text>().text = _record.amount + "元";
            var status = _objStatus.GetComponent<Text>();
            status.text = _record.msg;
            // Status 1 uses the pass color and 2 the refuse color; any other value, including 0,
            // uses the in-progress color.
            if (_record.status == 1)
            {
                status.color = colorStatusPass;
            }
            else if (_record.status == 2)
            {
                status.color = colorStatusRefuse;
            }
            else
            {
                status.color = colorStatusDoing;
            }
            _objMessage.GetComponent<Text>().text = _record.info;
        }
    }
}
