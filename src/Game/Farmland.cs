/*
 * Drives the farm screen. Awake gathers the plant fields under Slots, the game UI widgets and the
 * dialogs, and caches the field configs and the video-reward and duobao configs. Start then gives
 * each field its config and saved status, matched by index. The Try… methods that change state
 * first check one field's saved state in GameData.Current, charge through GartaLioClient.BusiApi
 * where needed, move the field on, save, and tell its PlantField to redraw; TryPlantFieldAddSpeed
 * and TryPlantFieldDebugging only open the item dialog. States run Idle, Growing, then Bugging or
 * Ripe; Bugging ends Broken or Ripe; Broken and Ripe return to Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using App;
using Utils;
using Entities;
using Dialogs.WareHouse;
using Dialogs.UseItem;
using Dialogs.PlantBrokenTip;
using Dialogs.RedeemShop;
using Dialogs.InvestFund;
using Dialogs.ItemShop;
using Dialogs.Withdraw;
using Preload;
using WebApi;
using Widget;
using GARTALIO;
using GARTALIO.Entities;

namespace Game
{
    public class Farmland : MonoBehaviour
    {
        private SpritePreload _spritePreload;
        /// <summary>
        /// Indexed by field number. Index i here lines up with _fieldConfigs[i] and
        /// GameData.Current.plantFieldStatus[i], and every method relies on that match.
        /// </summary>
        private List<PlantField> _plantFields;
        private Transform _objGuideUnlockPlantField;
        /// <summary>
        /// One ping-pong tween between -0.05 and 0.05 shared by all fields, so every money bubble
        /// bobs in step. Update advances it once per frame.
        /// </summary>
        private PoorTween _tweenFieldBubble;
        private Transform _objWareHouse;
        private Transform _objAmountText;
        private Transform _objAmountCoin;
        private Transform _objWithdrawDot;
        private Transform _objBtnDailyDividend;
        private Transform _objBtnDailyDividendAmount;
        private Transform _objGuideDailyDividend;
        private Transform _objIncomeEffectParent;
        /// <summary>
        /// Instantiated by IncomeEffect.Create for each flying icon. It must carry IncomeEffect and
        /// SpriteRenderer components, because Create fetches both and uses them.
        /// </summary>
        public GameObject prefabIncomeEffect;
        private Transform _objDialogContainer;
        /// <summary>
        /// These public dialog fields are overwritten in Awake by lookups under DialogContainer, so
        /// values set in the inspector do not survive.
        /// </summary>
        public DialogWareHouse dialogWareHouse;
        public DialogUseItem dialogUseItem;
        public DialogPlantBrokenTip dialogPlantBrokenTip;
        public DialogRedeemShop dialogRedeemShop;
        public DialogInvestFund dialogInvestFund;
        public DialogItemShop dialogItemShop;
        public DialogWithdraw dialogWithdraw;
        /// <summary>
        /// Per-field prices, income and pest odds, loaded once from local data and indexed by field
        /// number.
        /// </summary>
        private List<PlantFieldConfig> _fieldConfigs;
        private XSVideoRewardConfig _videoRewardConfig;
        private XSDuobaoConfig _duobaoConfig;

        private void Awake()
        {
            _spritePreload = SpritePreload.Get();
            _plantFields = new List<PlantField>();
            // Each child of Slots wraps its PlantField in its own first child. The child order
            // decides each field's number.
            var objSlots = transform.Find("Slots");
            for (var i = 0; i < objSlots.childCount; ++i)
            {
                var plantField = objSlots.GetChild(i).GetChild(0).GetComponent<PlantField>();
                plantField.no = i;
                plantField.farmland = this;
                _plantFields.Add(plantField);
            }

            _objGuideUnlockPlantField = transform.Find("GuideUnlockPlantField");
            _tweenFieldBubble = new PoorTween(-0.05f, 0.05f, 1.0f, true, PoorTween.RepeatMode.PingPong);
            _objWareHouse = transform.Find("WareHouse");
            var objGameUI = GameObject.Find("GameUI").transform;
            _objAmountText = objGameUI.Find("Amount/Text");
            _objAmountCoin = objGameUI.Find("Amount/Coin");
            _objWithdrawDot = objGameUI.Find("Amount/Btn/Dot");
            _objBtnDailyDividend = objGameUI.Find("BtnDailyDividend");
            _objBtnDailyDividendAmount = _objBtnDailyDividend.Find("Btn/Amount");
            _objGuideDailyDividend = _objBtnDailyDividend.Find("Guide");
            _objIncomeEffectParent = GameObject.Find("IncomeEffectParent").transform;
            _objDialogContainer = GameObject.Find("DialogContainer").transform;
            dialogWareHouse = _objDialogContainer.Find("DialogWareHouse").GetComponent<DialogWareHouse>();
            dialogUseItem = _objDialogContainer.Find("DialogUseItem").GetComponent<DialogUseItem>();
            dialogPlantBrokenTip = _objDialogContainer.Find("DialogPlantBrokenTip").GetComponent<DialogPlantBrokenTip>();
            dialogRedeemShop = _objDialogContainer.Find("DialogRedeemShop").GetComponent<DialogRedeemShop>();
            dialogInvestFund = _objDialogContainer.Find("DialogInvestFund").GetComponent<DialogInvestFund>();
            dialogItemShop = _objDialogContainer.Find("DialogItemShop").GetComponent<DialogItemShop>();
            dialogWithdraw = _objDialogContainer.Find("DialogWithdraw").GetComponent<DialogWithdraw>();
            // The configs are read once here and cached. Every later method uses these cached
            // values.
            _fieldConfigs = PlantFieldConfig.LoadLocal();
            _videoRewardConfig = GartaLioClient.BusiApi.GetVideoRewardConfig();
            _duobaoConfig = GartaLioClient.BusiApi.GetDuobaoConfig();
        }

        private void Start()
        {
            GartaLioClient.CoreApi.OnGameLoadOver();
            // All three lists are read with the same index. _fieldConfigs and plantFieldStatus
            // must therefore hold at least as many entries as there are slots.
            for (var i = 0; i < _plantFields.Count; ++i)
            {
                var plantField = _plantFields[i];
                var plantFieldConfig = _fieldConfigs[i];
                plantField.LoadConfig(plantFieldConfig);
                var plantFieldData = GameData.Current.plantFieldStatus[i];
                plantField.LoadData(plantFieldData);
            }

            _objAmountCoin.GetComponent<Image>().sprite = _spritePreload.GetIconMoneyMode();
            // The unlock guide shows only while field 0 is still locked and the guide has never
            // been dismissed.
            _objGuideUnlockPlantField.gameObject.SetActive(!GameData.Current.plantFieldStatus[0].active && !GameData.Current.displayGuideUnlockPlantFieldDone);
            _objWithdrawDot.gameObject.SetActive(GartaLioClient.BusiApi.IsWithdrawRedotShow());
            _objBtnDailyDividend.gameObject.SetActive(GartaLioClient.BusiApi.IsBonusShow());
            // The daily dividend guide appears after the first harvest and stays until the player
            // clicks the dividend button.
            _objGuideDailyDividend.gameObject.SetActive(GameData.Current.firstPlantRipeDone && !GameData.Current.displayGuideDailyDividendDone);
            _objBtnDailyDividendAmount.GetComponent<Text>().text = GartaLioClient.BusiApi.GetBonusAmount();
            // This runs after every field has loaded its data, because it reads the saved active
            // flags.
            CheckAndUpdateFieldsCanActive();
        }

        /// <summary>
        /// 只让第一个未激活的地块显示为可激活
        /// </summary>
        private void CheckAndUpdateFieldsCanActive()
        {
            // The flag turns false at the first locked field. With active flags true, true, false,
            // false, only field 2 is offered for unlocking and field 3 is not.
            var first = true;
            for (var i = 0; i < _plantFields.Count; ++i)
            {
                var plantField = _plantFields[i];
                var plantFieldData = GameData.Current.plantFieldStatus[i];
                if (first && !plantFieldData.active)
                {
                    first = false;
                    plantField.UpdateFieldCanActive(true);
                }
                else
                {
                    plantField.UpdateFieldCanActive(false);
                }
            }
        }

        private void Update()
        {
            // 让背景永远充满屏幕
            var selfPosition = transform.position;
            // Orthographic size is half the camera's view height, so the object's y follows the
            // camera size whatever the screen aspect.
            selfPosition.y = -Camera.main.orthographicSize;
            transform.position = selfPosition;
            // 检查并重置每日标记
            GameData.Current.CheckAndResetDailyFlags();
            // 投资计划在线时常
            if (GameData.Current.investFundDone)
            {
                // Frame time is turned into a TimeSpan so it can be added to the stored online
                // spans.
                var dtTimeSpan = TimeSpan.FromSeconds(Time.deltaTime);
                // The keys are copied first so the loop can write values back without enumerating
                // the dictionary it changes.
                foreach (var no in GameData.Current.investFundOnlineTimeSpans.Keys.ToList())
                {
                    GameData.Current.investFundOnlineTimeSpans[no] += dtTimeSpan;
                }
            }

            // 刷新余额
            var textAmount = _objAmountText.GetComponent<Text>();
            // Amounts of 1000 and up get a K suffix with one decimal: 1500 shows "1.5K", 12345
            // shows "12.3K", and 999 shows "999".
            if (UserData.Current.GetAmount() >= 1000)
            {
                textAmount.text = (UserData.Current.GetAmount() / 1000f).ToString("#0.0") + "K";
            }
            else
            {
                textAmount.text = UserData.Current.GetAmount().ToString();
            }

            // 刷新钱币气泡
            _tweenFieldBubble.Update();
            foreach (var plantField in _plantFields)
            {
                // Every field gets the same offset, which keeps the bubbles in sync.
                plantField.UpdateSeedPosition(_tweenFieldBubble.GetCurrentValue());
            }
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. It sets a default
        /// height until Update repositions the object at runtime.
        /// </summary>
        private void Reset()
        {
            var selfPosition = transform.position;
            selfPosition.y = -3.6f;
            transform.position = selfPosition;
        }

        /// <summary>
        /// Saves only when the app is paused, storing progress before the app is suspended.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                GameData.Current.Save();
            }
        }

        /// <summary>
        /// 展示提现小红点
        /// </summary>
        public void ShowWithdrawDot()
        {
            // OnBtnWithdrawClick hides this dot again.
            _objWithdrawDot.gameObject.SetActive(true);
        }

        /// <summary>
        /// Spawns staggered flying icons: coins fly from the field to the balance coin, and plant
        /// icons fly from the field to the warehouse.
        /// </summary>
        private void PlayPlantAndCoinRaiseAnimation(int fieldNo, int plantCount, int coinCount)
        {
            // Every ten coins of income make one flying coin, with a minimum of one. So 35 gives 3
            // coins, and 5 gives 1.
            coinCount /= 10;
            if (coinCount == 0)
                coinCount = 1;
            var plantFieldTransform = _plantFields[fieldNo].transform;
            // Each effect created waits 0.1 s less than the one before. With 3 coins and 2 plants,
            // the coins wait 0.5, 0.4 and 0.3 s and the plants 0.2 and 0.1 s, so the plant icons
            // set off first.
            var delayTime = (coinCount + plantCount) * 0.1f;
            // 金币效果
            for (var i = 0; i < coinCount; ++i)
            {
                // Type -1 selects the money icon.
                IncomeEffect.Create(prefabIncomeEffect, _objIncomeEffectParent, -1, plantFieldTransform.position, _objAmountCoin.position, delayTime);
                delayTime -= 0.1f;
            }

            // 小花效果
            for (var i = 0; i < plantCount; ++i)
            {
                // The field number selects that field's plant icon.
                IncomeEffect.Create(prefabIncomeEffect, _objIncomeEffectParent, fieldNo, plantFieldTransform.position, _objWareHouse.position, delayTime);
                delayTime -= 0.1f;
            }
        }

        /// <summary>
        /// 业务尝试【激活地块】
        /// </summary>
        public void TryPlantFieldActive(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            // An already unlocked field is left untouched.
            if (!plantFieldData.active)
            {
                var plantFieldConfig = _fieldConfigs[no];
                var hasMoney = false;
                // A temporary balance change is opened before paying. The local amount is lowered
                // by the price only if the payment succeeds.
                UserData.Current.MakeTemporary();
                // The source id is the unlock base plus the field number, so each field reports
                // its own source.
                if (GartaLioClient.BusiApi.Payment(XSAdSource.PayPlantFieldUnlockStart + no, plantFieldConfig.unlockPrice))
                {
                    hasMoney = true;
                    UserData.Current.TemporaryAddAmount(-plantFieldConfig.unlockPrice);
                }

                if (hasMoney)
                {
                    // A newly unlocked field starts Idle, with a fresh start time and a zero span.
                    plantFieldData.active = true;
                    plantFieldData.state = PlantFieldState.Idle;
                    plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                    plantFieldData.stateTimeSpan = TimeSpan.Zero;
                    // The unlock guide is retired for good the first time an unlock happens while
                    // it is showing.
                    if (_objGuideUnlockPlantField.gameObject.activeSelf)
                    {
                        _objGuideUnlockPlantField.gameObject.SetActive(false);
                        GameData.Current.displayGuideUnlockPlantFieldDone = true;
                    }

                    // The state is saved before the view and the can-activate markers are
                    // refreshed.
                    GameData.Current.Save();
                    _plantFields[no].OnPlantFieldActive(plantFieldData);
                    // This runs again so the next locked field becomes the one offered for
                    // unlocking.
                    CheckAndUpdateFieldsCanActive();
                    SoundManager.Get().PlaySfxSpend();
                }
                else
                {
                    // A failed payment opens the free-coin dialog for this field while fewer
                    // free-coin rewards have been received than tvLimit allows. Otherwise it shows
                    // a low-balance toast and the failure sound.
                    if (GameData.Current.freeCoinReceivedTimes < _videoRewardConfig.tvLimit)
                    {
                        dialogUseItem.ShowDialog(DialogUseItem.Mode.FreeCoin, no);
                    }
                    else
                    {
                        ToastManager.ShowText(UserData.Current.GetMoneyModeText() + "余额不足");
                        SoundManager.Get().PlaySfxFail();
                    }
                }
            }
        }

        /// <summary>
        /// 业务尝试【开始播种】
        /// </summary>
        public void TryPlantFieldSowing(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            // Only an unlocked Idle field can be sown. In any other state the call does nothing.
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Idle)
            {
                var plantFieldConfig = _fieldConfigs[no];
                var hasMoney = false;
                UserData.Current.MakeTemporary();
                // The seed source id is the seed base plus the field number.
                if (GartaLioClient.BusiApi.Payment(XSAdSource.PayPlantFieldSeedStart + no, plantFieldConfig.seedPrice))
                {
                    hasMoney = true;
                    UserData.Current.TemporaryAddAmount(-plantFieldConfig.seedPrice);
                }

                if (hasMoney)
                {
                    // The growth timer starts now, with no head start.
                    plantFieldData.state = PlantFieldState.Growing;
                    plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                    plantFieldData.stateTimeSpan = TimeSpan.Zero;
                    GameData.Current.Save();
                    // The event id is built from PlantPrefix and the 1-based field number, while
                    // the source value uses PlantStart plus the 0-based number.
                    GartaLioClient.CoreApi.OnEvent(XSEventId.PlantPrefix + (no + 1), new Dictionary<string, string>() {{"source", (XSAdSource.PlantStart + no).ToString()}});
                    _plantFields[no].OnPlantFieldSowing(plantFieldData);
                    SoundManager.Get().PlaySfxSpend();
                }
                else
                {
                    if (GameData.Current.freeCoinReceivedTimes < _videoRewardConfig.tvLimit)
                    {
                        dialogUseItem.ShowDialog(DialogUseItem.Mode.FreeCoin, no);
                    }
                    else
                    {
                        ToastManager.ShowText(UserData.Current.GetMoneyModeText() + "余额不足");
                        SoundManager.Get().PlaySfxFail();
                    }
                }
            }
        }

        /// <summary>
        /// 业务尝试【使用加速装置】
        /// </summary>
        public void TryPlantFieldAddSpeed(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            // The speed-up dialog is offered only for a growing field.
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Growing)
            {
                dialogUseItem.ShowDialog(DialogUseItem.Mode.AddSpeed, no);
            }
        }

        /// <summary>
        /// 业务尝试【完成成长判定】
        /// </summary>
        public void TryPlantFieldFinishGrowing(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Growing)
            {
                var appearBugging = false;
                // Pests can appear only while canAppearBuggingTimes is above zero, and each
                // outbreak spends one.
                if (GameData.Current.canAppearBuggingTimes > 0)
                {
                    var plantFieldConfig = _fieldConfigs[no];
                    // A buggingPr of 1 or more always brings pests without a roll. Otherwise a
                    // roll in [0, 1] below buggingPr does: 0.25 gives about one chance in four,
                    // and 0 or less never does.
                    if (plantFieldConfig.buggingPr >= 1 || UnityEngine.Random.Range(0f, 1f) < plantFieldConfig.buggingPr)
                    {
                        appearBugging = true;
                    }
                }

                if (appearBugging)
                {
                    GameData.Current.canAppearBuggingTimes--;
                    plantFieldData.state = PlantFieldState.Bugging;
                    // In the Bugging state the span holds the defense window from the config, not
                    // an elapsed time.
                    plantFieldData.stateTimeSpan = PlantFieldConfig.BuggingDefenseTimeSpan();
                }
                else
                {
                    plantFieldData.state = PlantFieldState.Ripe;
                    plantFieldData.stateTimeSpan = TimeSpan.Zero;
                }

                // The start time is set after either branch, so the new state is timed from now.
                plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                GameData.Current.Save();
                _plantFields[no].OnPlantFieldUpdateDisplay(plantFieldData);
            }
        }

        /// <summary>
        /// 业务尝试【虫害抵御时间结束】
        /// </summary>
        public void TryPlantFieldBroken(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            // Only a Bugging field can break. Any other state is ignored.
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Bugging)
            {
                plantFieldData.state = PlantFieldState.Broken;
                plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                plantFieldData.stateTimeSpan = TimeSpan.Zero;
                GameData.Current.Save();
                _plantFields[no].OnPlantFieldUpdateDisplay(plantFieldData);
            }
        }

        /// <summary>
        /// 业务尝试【使用除虫设备】
        /// </summary>
        public void TryPlantFieldDebugging(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Bugging)
            {
                dialogUseItem.ShowDialog(DialogUseItem.Mode.Debugging, no);
            }
        }

        /// <summary>
        /// 业务尝试【提示已破坏】
        /// </summary>
        public void TryPlantFieldTipBroken(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            // A Broken field is reset to Idle before the tip dialog shows, so the field is ready
            // for sowing again.
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Broken)
            {
                plantFieldData.state = PlantFieldState.Idle;
                plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                plantFieldData.stateTimeSpan = TimeSpan.Zero;
                GameData.Current.Save();
                _plantFields[no].OnPlantFieldUpdateDisplay(plantFieldData);
                dialogPlantBrokenTip.ShowDialog();
            }
        }

        /// <summary>
        /// 业务尝试【成熟】
        /// </summary>
        public void TryPlantFieldRipe(int no)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Ripe)
            {
                var plantFieldConfig = _fieldConfigs[no];
                UserData.Current.MakeTemporary();
                // HarvestFlower returns this harvest's coin income. That same value is added to
                // the temporary balance and passed to the field display and the animation.
                var coinCount = GartaLioClient.BusiApi.HarvestFlower(no, plantFieldConfig.incomePlantCount);
                UserData.Current.TemporaryAddAmount(coinCount);
                // The harvested plants go into this field's warehouse stock.
                GameData.Current.AddPlantStoreCount(no, plantFieldConfig.incomePlantCount);
                GameData.Current.firstPlantRipeDone = true;
                plantFieldData.state = PlantFieldState.Idle;
                plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                plantFieldData.stateTimeSpan = TimeSpan.Zero;
                GameData.Current.Save();
                GartaLioClient.CoreApi.OnEvent(XSEventId.Harvest, new Dictionary<string, string>() {{"source", XSAdSource.Harvest.ToString()}});
                _plantFields[no].OnPlantFieldRipe(plantFieldData, coinCount);
                PlayPlantAndCoinRaiseAnimation(no, plantFieldConfig.incomePlantCount, coinCount);
                SoundManager.Get().PlaySfxGetGold();
                // This is recomputed here because firstPlantRipeDone has just been set, which can
                // reveal the dividend guide for the first time.
                _objGuideDailyDividend.gameObject.SetActive(GameData.Current.firstPlantRipeDone && !GameData.Current.displayGuideDailyDividendDone);
            }
        }

        /// <summary>
        /// 使用道具【加速】
        /// </summary>
        public void UseItemAddSpeed(int no, bool byItem)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Growing)
            {
                // When byItem is true, one owned speed-up item is spent; otherwise one ad speed-up
                // use is spent. If the chosen source is empty, the toast fires and nothing
                // changes, with no fallback to the other source.
                if (byItem && GameData.Current.itemAddSpeedCount > 0)
                {
                    GameData.Current.itemAddSpeedCount--;
                }
                else if (!byItem && GameData.Current.canUseAdAddSpeedTimes > 0)
                {
                    GameData.Current.canUseAdAddSpeedTimes--;
                }
                else
                {
                    ToastManager.ShowText("次数已用完，无法加速");
                    return;
                }

                // The boost is added to stateTimeSpan and stateStartTime is left as it was.
                plantFieldData.stateTimeSpan += GameItemConfig.AddSpeedTimeSpan();
                GameData.Current.Save();
                _plantFields[no].OnPlantFieldUpdateDisplay(plantFieldData);
                ToastManager.ShowText("已加速");
                SoundManager.Get().PlaySfxSuccess();
            }
        }

        /// <summary>
        /// 使用道具【全体加速】
        /// </summary>
        public void UseItemBufferAddSpeed()
        {
            // Each use spends one charge, whatever number of fields are growing.
            if (GameData.Current.canUseBufferAddSpeedTimes > 0)
            {
                GameData.Current.canUseBufferAddSpeedTimes--;
                for (var i = 0; i < _plantFields.Count; ++i)
                {
                    var plantFieldData = GameData.Current.plantFieldStatus[i];
                    if (plantFieldData.state == PlantFieldState.Growing)
                    {
                        plantFieldData.stateTimeSpan += GameItemConfig.BufferAddSpeedTimeSpan();
                        _plantFields[i].OnPlantFieldUpdateDisplay(plantFieldData);
                    }
                }

                // The state is saved once, after every growing field has been boosted.
                GameData.Current.Save();
                ToastManager.ShowText("已全体加速");
                SoundManager.Get().PlaySfxSuccess();
            }
            else
            {
                ToastManager.ShowText("次数已用完，无法加速");
            }
        }

        /// <summary>
        /// 使用道具【除虫】
        /// </summary>
        public void UseItemDebugging(int no, bool byItem)
        {
            var plantFieldData = GameData.Current.plantFieldStatus[no];
            if (plantFieldData.active && plantFieldData.state == PlantFieldState.Bugging)
            {
                // Only the item path checks and spends a counter. With byItem false, pest removal
                // goes ahead without spending anything here.
                if (byItem)
                {
                    if (GameData.Current.itemDebuggingCount > 0)
                    {
                        GameData.Current.itemDebuggingCount--;
                    }
                    else
                    {
                        ToastManager.ShowText("次数已用完，无法除虫");
                        return;
                    }
                }

                // Removing pests skips straight to Ripe, so the field is ready to harvest.
                plantFieldData.state = PlantFieldState.Ripe;
                plantFieldData.stateStartTime = GartaLioClient.CoreApi.CurrentTime();
                plantFieldData.stateTimeSpan = TimeSpan.Zero;
                GameData.Current.Save();
                _plantFields[no].OnPlantFieldUpdateDisplay(plantFieldData);
                ToastManager.ShowText("已除虫");
                SoundManager.Get().PlaySfxSuccess();
            }
        }

        /// <summary>
        /// 响应按钮点击【提现】
        /// </summary>
        public void OnBtnWithdrawClick()
        {
            // ClickLocker.CanClick gates each button handler here. A refused click does nothing.
            if (!ClickLocker.CanClick())
                return;
            dialogWithdraw.ShowDialog();
            SoundManager.Get().PlaySfxButton();
            // Opening the withdraw dialog clears the red dot that ShowWithdrawDot or Start may
            // have shown.
            _objWithdrawDot.gameObject.SetActive(false);
        }

        /// <summary>
        /// 响应按钮点击【积分商店】
        /// </summary>
        public void OnBtnRedeemShopClick()
        {
            if (!ClickLocker.CanClick())
                return;
            dialogRedeemShop.ShowDialog();
            SoundManager.Get().PlaySfxButton();
        }

        /// <summary>
        /// 响应按钮点击【投资计划】
        /// </summary>
        public void OnBtnInvestFundClick()
        {
            if (!ClickLocker.CanClick())
                return;
            dialogInvestFund.ShowDialog();
            SoundManager.Get().PlaySfxButton();
        }

        /// <summary>
        /// 响应按钮点击【道具商店】
        /// </summary>
        public void OnBtnItemShopClick()
        {
            if (!ClickLocker.CanClick())
                return;
            dialogItemShop.ShowDialog();
            SoundManager.Get().PlaySfxButton();
        }

        /// <summary>
        /// 响应按钮点击【多宝】
        /// </summary>
        public void OnBtnDuobaoClick()
        {
            if (!ClickLocker.CanClick())
                return;
            GartaLioClient.CoreApi.OnEvent(XSEventId.Treasure, new Dictionary<string, string>() {{"source", XSAdSource.Treasure.ToString()}});
            // The duobao page opens in the web view at the URL cached in Awake.
            WebViewContainer.Get().LoadURL(_duobaoConfig.url);
            SoundManager.Get().PlaySfxButton();
        }

        /// <summary>
        /// 响应按钮点击【每日分红】
        /// </summary>
        public void OnBtnDailyDividendClick()
        {
            if (!ClickLocker.CanClick())
                return;
            GartaLioClient.CoreApi.StartLocalPage(XSLocalPage.DailyBonus);
            SoundManager.Get().PlaySfxButton();
            // The guide is dismissed on the first click and the flag is saved, so Start keeps it
            // hidden on later launches.
            if (_objGuideDailyDividend.gameObject.activeSelf)
            {
                _objGuideDailyDividend.gameObject.SetActive(false);
                GameData.Current.displayGuideDailyDividendDone = true;
                GameData.Current.Save();
            }
        }

        /// <summary>
        /// 响应按钮点击【仓库】
        /// </summary>
        public void OnBtnWareHouseClick()
        {
            if (!ClickLocker.CanClick())
                return;
            dialogWareHouse.ShowDialog();
            SoundManager.Get().PlaySfxButton();
        }

        /// <summary>
        /// 响应按钮点击【全体加速】
        /// </summary>
        public void OnBtnBufferAddSpeedClick()
        {
            if (!ClickLocker.CanClick())
                return;
            // Scans the saved states and stops at the first growing field.
            var bHasGrowingPlantField = false;
            for (var i = 0; i < _plantFields.Count; ++i)
            {
                var plantFieldData = GameData.Current.plantFieldStatus[i];
                if (plantFieldData.state == PlantFieldState.Growing)
                {
                    bHasGrowingPlantField = true;
                    break;
                }
            }

            if (bHasGrowingPlantField)
            {
                // The field number is -1 because the boost is not tied to a single field.
                dialogUseItem.ShowDialog(DialogUseItem.Mode.BufferAddSpeed, -1);
                SoundManager.Get().PlaySfxButton();
            }
            else
            {
                ToastManager.ShowText("需要有成长中的作物，才能全体加速");
                SoundManager.Get().PlaySfxFail();
            }
        }
    }
}
