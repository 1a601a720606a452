using System;

namespace Entities
{

    /// <summary>
    /// 地块数据
    /// </summary>
    public class PlantFieldData
    {

        /// <summary>
        /// Entries created by GameData.Load start false, so plots begin locked.
        /// </summary>
        public bool active;

        public PlantFieldState state;

        /// <summary>
        /// 状态开始的时间点
        /// </summary>
        public DateTimeOffset stateStartTime = DateTimeOffset.MinValue;

        /// <summary>
        /// 状态持续的时间（枯死、生虫状态是倒计时）
        /// </summary>
        public TimeSpan stateTimeSpan = TimeSpan.Zero;
    }
}
