/*
 * Renders one farm field and forwards taps on it to Farmland by field number. LoadConfig and
 * LoadData must run before Update, which reads both every frame. While growing, Update computes
 * the time left and asks Farmland to finish at zero; while a pest is present, it counts down and
 * asks Farmland to break the plant. The On callbacks take the new data and play a floating amount
 * popup. After sowing or harvest they also block taps and defer the redraw for 0.8 seconds.
 * UpdateDisplay maps the lock flag and state to the child objects and sprites shown.
 */
using Entities;
using Preload;
using System;
using UnityEngine;
using Utils;
using GARTALIO;
using GARTALIO.Contract;
using GARTALIO.Entities;

namespace Game
{

    public class PlantField : MonoBehaviour
    {
        // 点击操作还未产生有效反馈时禁止再次点击，避免重复操作
        private const float MaxClickCDs = 0.8f;

        /// <summary>
        /// Field index; it selects the seed, plant and withered sprites from SpritePreload and is
        /// passed to every Farmland call.
        /// </summary>
        public int no;

        public Farmland farmland;

        private SpritePreload _spritePreload;

        public Sprite sprBubbleAddSpeed;
        public Sprite sprBubbleBugging;
        public Sprite sprBubbleCoin;
        public Sprite sprBubbleHongbaobi;
        public Sprite sprProgressGrowing;
        public Sprite sprProgressBugging;


        private Transform _objFieldLockedParent;
        private Transform _objSellBoard;
        private Transform _objSellBoardCoin;
        private Transform _objUnlockPrice;

        private Transform _objFieldActiveParent;
        private Transform _objPlant;

        private Transform _objSeed;
        /// <summary>
        /// Rest positions captured in Awake, so UpdateSeedPosition and the effects offset from a
        /// fixed origin instead of drifting.
        /// </summary>
        private Vector3 _rawSeedPosition;

        private Transform _objBubble;
        private Vector3 _rawBubblePosition;

        private Transform _objProgress;
        private Transform _objProgressValue;
        private Transform _objProgressText;

        private Transform _objSowingEffect;
        private Vector3 _rawSowingEffectPosition;
        private PoorTween _tweenSowingEffect;

        private Transform _objAmountEffect;
        private Vector3 _rawAmountEffectPosition;
        private PoorTween _tweenAmountEffect;

        private PlantFieldConfig _config;
        private PlantFieldData _data;

        // 土地是否允许激活
        private bool _fieldCanActive;

        // 操作点击cd
        private float _clickCDs;


        private void Awake()
        {
            _spritePreload = SpritePreload.Get();

            // Every child starts hidden; UpdateDisplay and UpdateFieldCanActive decide visibility
            // once data arrives.
            _objFieldLockedParent = transform.Find("FieldLockedParent");
            _objFieldLockedParent.gameObject.SetActive(false);
            _objSellBoard = _objFieldLockedParent.Find("Board");
            _objSellBoard.gameObject.SetActive(false);

            _objSellBoardCoin = _objSellBoard.Find("Coin");
            _objUnlockPrice = _objSellBoard.Find("UnlockPrice");

            _objFieldActiveParent = transform.Find("FieldActiveParent");
            _objFieldActiveParent.gameObject.SetActive(false);
            _objPlant = _objFieldActiveParent.Find("Plant");
            _objPlant.gameObject.SetActive(false);

            _objSeed = _objFieldActiveParent.Find("Seed");
            _objSeed.gameObject.SetActive(false);
            _rawSeedPosition = _objSeed.localPosition;

            _objBubble = _objFieldActiveParent.Find("Bubble");
            _objBubble.gameObject.SetActive(false);
            _rawBubblePosition = _objBubble.localPosition;

            _objProgress = _objFieldActiveParent.Find("Progress");
            _objProgress.gameObject.SetActive(false);
            _objProgressValue = _objProgress.Find("Value");
            _objProgressText = _objProgress.Find("Text");


            _objSowingEffect = transform.Find("SowingEffect");
            _objSowingEffect.gameObject.SetActive(false);
            _rawSowingEffectPosition = _objSowingEffect.localPosition;
            _tweenSowingEffect = new PoorTween(0.5f, 0, 0.5f, false, PoorTween.RepeatMode.Normal);
            // Marking the tween finished leaves the effect at rest until PlaySowingEffectAnimation
            // restarts it.
            _tweenSowingEffect.SetCurrentTimeFinished();


            _objAmountEffect = transform.Find("AmountEffect");
            TextMesh tm = _objAmountEffect.GetComponent<TextMesh>();
            Color tmColor = tm.color;
            // The popup text starts fully transparent, so nothing shows before the first amount
            // animation.
            tmColor.a = 0;
            tm.color = tmColor;
            _rawAmountEffectPosition = _objAmountEffect.localPosition;
            _tweenAmountEffect = new PoorTween(1, 0, MaxClickCDs, false, PoorTween.RepeatMode.Normal);
            _tweenAmountEffect.SetCurrentTimeFinished();
        }

        public void LoadConfig(PlantFieldConfig config)
        {
            _config = config;

            // The coin icon follows the money mode read here, so a later mode change is not shown
            // until LoadConfig runs again.
            _objSellBoardCoin.GetComponent<SpriteRenderer>().sprite = _spritePreload.GetIconMoneyMode();
            _objUnlockPrice.GetComponent<TextMesh>().text = config.unlockPrice.ToString();
            _objSeed.GetComponent<SpriteRenderer>().sprite = _spritePreload.plantSeeds[no];
        }


        public void LoadData(PlantFieldData data)
        {
            _data = data;
            UpdateDisplay();
        }


        // 地块数据发生变化，需要刷新显示
        public void OnPlantFieldUpdateDisplay(PlantFieldData data)
        {
            _data = data;
            UpdateDisplay();
        }

        public void OnPlantFieldActive(PlantFieldData data)
        {
            _data = data;
            // Unlocking shows the unlock price as a negative popup and redraws at once, without
            // the tap block used for sowing and harvest.
            PlayAmountEffectAnimation(-_config.unlockPrice);
            UpdateDisplay();
        }

        public void OnPlantFieldSowing(PlantFieldData data)
        {
            _data = data;
            _clickCDs = MaxClickCDs;
            PlaySowingEffectAnimation();
            PlayAmountEffectAnimation(-_config.seedPrice);
            _objSeed.gameObject.SetActive(false);
            // Invoke finds UpdateDisplay by name, so renaming that method stops this deferred
            // redraw; hiding the seed now keeps it from showing during the delay.
            Invoke("UpdateDisplay", MaxClickCDs);
        }

        public void OnPlantFieldRipe(PlantFieldData data, int incomeCoinCount)
        {
            _data = data;
            _clickCDs = MaxClickCDs;
            PlayAmountEffectAnimation(incomeCoinCount);
            // Plant and bubble hide at once and the rest waits for the deferred redraw, so the
            // harvested crop disappears while the income popup plays.
            _objPlant.gameObject.SetActive(false);
            _objBubble.gameObject.SetActive(false);
            Invoke("UpdateDisplay", MaxClickCDs);
        }

        // 刷新显示数据
        private void UpdateDisplay()
        {
            // A locked field shows only the locked group; whether its sell board is visible is set
            // separately by UpdateFieldCanActive.
            if (_data.active)
            {
                _objFieldActiveParent.gameObject.SetActive(true);
                _objFieldLockedParent.gameObject.SetActive(false);
                if (_data.state == PlantFieldState.Idle)
                {
                    _objPlant.gameObject.SetActive(false);
                    _objSeed.gameObject.SetActive(true);
                    _objBubble.gameObject.SetActive(false);
                    _objProgress.gameObject.SetActive(false);
                }
                else if (_data.state == PlantFieldState.Growing)
                {
                    _objPlant.gameObject.SetActive(true);
                    _objPlant.GetComponent<SpriteRenderer>().sprite = _spritePreload.plants[no];
                    _objSeed.gameObject.SetActive(false);
                    _objBubble.gameObject.SetActive(true);
                    _objBubble.GetComponent<SpriteRenderer>().sprite = sprBubbleAddSpeed;
                    _objProgress.gameObject.SetActive(true);
                    _objProgressValue.GetComponent<SpriteRenderer>().sprite = sprProgressGrowing;
                }
                else if (_data.state == PlantFieldState.Bugging)
                {
                    _objPlant.gameObject.SetActive(true);
                    _objPlant.GetComponent<SpriteRenderer>().sprite = _spritePreload.plants[no];
                    _objSeed.gameObject.SetActive(false);
                    _objBubble.gameObject.SetActive(true);
                    _objBubble.GetComponent<SpriteRenderer>().sprite = sprBubbleBugging;
                    _objProgress.gameObject.SetActive(true);
                    _objProgressValue.GetComponent<SpriteRenderer>().sprite = sprProgressBugging;
                }
                else if (_data.state == PlantFieldState.Broken)
                {
                    // 蔬菜修改为枯死效果
                    _objPlant.gameObject.SetActive(true);
                    _objPlant.GetComponent<SpriteRenderer>().sprite = _spritePreload.brokenPlants[no];
                    _objSeed.gameObject.SetActive(false);
                    _objBubble.gameObject.SetActive(false);
                    _objProgress.gameObject.SetActive(false);
                }
                else if (_data.state == PlantFieldState.Ripe)
                {
                    _objPlant.gameObject.SetActive(true);
                    _objPlant.GetComponent<SpriteRenderer>().sprite = _spritePreload.plants[no];
                    _objSeed.gameObject.SetActive(false);
                    _objBubble.gameObject.SetActive(true);
                    // The ripe bubble picks its sprite by money mode, matching the label used in
                    // the amount popup.
                    _objBubble.GetComponent<SpriteRenderer>().sprite = UserData.Current.moneyMode == 0 ? sprBubbleCoin : sprBubbleHongbaobi;
                    _objProgress.gameObject.SetActive(false);
                }
            }
            else
            {
                _objFieldLockedParent.gameObject.SetActive(true);
                _objFieldActiveParent.gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // The sowing effect is visible only while its tween value is above zero, and it rises
            // by that value above its rest position.
            _tweenSowingEffect.Update();
            float sowingEffectValue = _tweenSowingEffect.GetCurrentValue();
            _objSowingEffect.gameObject.SetActive(sowingEffectValue > 0);
            _objSowingEffect.localPosition = _rawSowingEffectPosition + Vector3.up * sowingEffectValue;

            _tweenAmountEffect.Update();
            float amountEffectValue = _tweenAmountEffect.GetCurrentValue();
            // As the value falls from 1 to 0, the text climbs from its rest position to 0.5 units
            // above it. Alpha stays 1 above 0.5 and then fades; for example, a value of 0.25 gives
            // alpha 0.5.
            _objAmountEffect.localPosition = _rawAmountEffectPosition + Vector3.up * (1 - amountEffectValue) / 2;
            TextMesh tm = _objAmountEffect.GetComponent<TextMesh>();
            Color tmColor = tm.color;
            if (amountEffectValue > 0.5f)
            {
                tmColor.a = 1;
            }
            else
            {
                tmColor.a = amountEffectValue * 2;
            }
            tm.color = tmColor;


            // The tap block counts down in frame time, and OnBtnFieldElementClick ignores taps
            // until it reaches zero or below.
            if (_clickCDs > 0)
            {
                _clickCDs -= Time.deltaTime;
            }


            if (_data.state == PlantFieldState.Growing)
            {
                DateTimeOffset currentTime = GartaLioClient.CoreApi.CurrentTime();
                // Time left is start plus growingPeriod seconds, minus now, minus stateTimeSpan,
                // so stateTimeSpan shortens the wait. Example: period 60, started 20 seconds ago
                // and stateTimeSpan 10 gives 30 seconds left and a bar scale of 1 - 30/60 = 0.5.
                TimeSpan overTimeSpan = _data.stateStartTime.AddSeconds(_config.growingPeriod) - currentTime - _data.stateTimeSpan;
                if (overTimeSpan <= TimeSpan.Zero)
                {
                    // This is asked again every frame until Farmland moves the data out of
                    // Growing.
                    farmland.TryPlantFieldFinishGrowing(no);
                }
                else
                {
                    _objProgressValue.localScale = new Vector3(1 - (float)(overTimeSpan.TotalSeconds / _config.growingPeriod), 1, 1);
                    _objProgressText.GetComponent<TextMesh>().text = overTimeSpan.ToString(@"hh\:mm\:ss");
                }
            }
            else if (_data.state == PlantFieldState.Bugging)
            {
                // The pest countdown lowers stateTimeSpan on the data object itself, and only
                // while this component updates. Example: 900 seconds left of the 3600 second
                // defense time gives a bar scale of 0.75.
                _data.stateTimeSpan -= TimeSpan.FromSeconds(Time.deltaTime);
                if (_data.stateTimeSpan <= TimeSpan.Zero)
                {
                    // As in the growing case, this repeats each frame until the state changes.
                    farmland.TryPlantFieldBroken(no);
                }
                else
                {
                    _objProgressValue.localScale = new Vector3(1 - (float)(_data.stateTimeSpan.TotalSeconds / PlantFieldConfig.BuggingDefenseTimeSpan().TotalSeconds), 1, 1);
                    _objProgressText.GetComponent<TextMesh>().text = _data.stateTimeSpan.ToString(@"hh\:mm\:ss");
                }
            }
        }

        /// <summary>
        /// 种植，生长条位置动效
        /// </summary>
        private void PlaySowingEffectAnimation()
        {
            _tweenSowingEffect.ResetCurrentTime();
        }

        /// <summary>
        /// 收益，材料收益动效
        /// </summary>
        private void PlayAmountEffectAnimation(float amount)
        {
            // Positive amounts get a plus sign and negatives keep their own minus, so -20 shows as
            // -20 and 15 as +15 after the money mode label; zero has no sign.
            _objAmountEffect.GetComponent<TextMesh>().text = UserData.Current.GetMoneyModeText() + "：" + (amount > 0 ? "+" : "") + amount.ToString();
            _tweenAmountEffect.ResetCurrentTime();
        }

        // 更新土地是否允许激活状态
        public void UpdateFieldCanActive(bool value)
        {
            _fieldCanActive = value;
            // The sell board with the unlock price appears only while unlocking is allowed.
            _objSellBoard.gameObject.SetActive(_fieldCanActive);
        }

        // 更新种子、泡泡位置（配合引导手指）
        public void UpdateSeedPosition(float offset)
        {
            // Only visible seeds and bubbles move, and the bubble moves half as far: an offset of
            // 0.2 lifts the seed 0.2 and the bubble 0.1.
            if (_objSeed.gameObject.activeSelf)
            {
                _objSeed.localPosition = _rawSeedPosition + Vector3.up * offset;
            }
            if (_objBubble.gameObject.activeSelf)
            {
                _objBubble.localPosition = _rawBubblePosition + Vector3.up * offset / 2;
            }
        }

        public void OnBtnFieldElementClick()
        {
            // The shared click locker is checked first, then this field's own tap block.
            if (!App.ClickLocker.CanClick())
            {
                return;
            }
            if (_clickCDs <= 0)
            {
                if (_data.active)
                {
                    if (_data.state == PlantFieldState.Idle)
                    {
                        farmland.TryPlantFieldSowing(no);
                    }
                    else if (_data.state == PlantFieldState.Growing)
                    {
                        farmland.TryPlantFieldAddSpeed(no);
                    }
                    else if (_data.state == PlantFieldState.Bugging)
                    {
                        farmland.TryPlantFieldDebugging(no);
                    }
                    else if (_data.state == PlantFieldState.Broken)
                    {
                        farmland.TryPlantFieldTipBroken(no);
                    }
                    else if (_data.state == PlantFieldState.Ripe)
                    {
                        farmland.TryPlantFieldRipe(no);
                    }
                }
                else
                {
                    // A locked field reacts only after UpdateFieldCanActive has allowed unlocking;
                    // otherwise the tap is ignored.
                    if (_fieldCanActive)
                    {
                        farmland.TryPlantFieldActive(no);
                    }
                }
            }
        }
    }

}
