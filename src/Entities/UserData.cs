/*
 * Holds the player's id, currency amount and money mode, loaded from the client APIs rather than
 * from a local save. SetAmount writes the amount and leaves temporary mode. After MakeTemporary,
 * TemporarySetAmount and TemporaryAddAmount change the amount; outside that mode they do nothing.
 */
using Newtonsoft.Json;
using System;
using GARTALIO;

namespace Entities
{

    public class UserData
    {

        public string uid = Guid.NewGuid().ToString();

        public int amount = 100;

        public int moneyMode;

        [JsonIgnore]
        private bool _temporaryMode;


        public int GetAmount()
        {
            return amount;
        }

        // 设置红包数（可永久改变）
        public void SetAmount(int newAmount)
        {
            amount = newAmount;
            _temporaryMode = false;
        }

        // 切换为临时模式
        public void MakeTemporary()
        {
            _temporaryMode = true;
        }

        // 设置红包数（仅在临时模式下可设置）
        public void TemporarySetAmount(int newAmount)
        {
            if (_temporaryMode)
            {
                amount = newAmount;
            }
        }

        // 增加红包数（仅在临时模式下可设置）
        public void TemporaryAddAmount(int amountOffset)
        {
            if (_temporaryMode)
            {
                amount += amountOffset;
            }
        }

        /// <summary>
        /// Mode 0 gets one label and any other value the other; PlantField uses it as the prefix of
        /// its amount popup.
        /// </summary>
        public string GetMoneyModeText()
        {
            if (moneyMode == 0)
            {
                return "金币";
            }
            return "红包币";
        }

        public static UserData Load()
        {
            return new UserData()
            {
                uid = GartaLioClient.CoreApi.GetUserId(),
                amount = GartaLioClient.BusiApi.GetBeansAmount(),
                moneyMode = GartaLioClient.BusiApi.GetMoneyMode(),
                _temporaryMode = false,
            };
        }

        /// <summary>
        /// Built on first static use, so it reflects the API values at that moment until it is
        /// replaced.
        /// </summary>
        public static UserData Current = Load();

    }

}
