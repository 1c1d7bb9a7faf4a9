using System;
using UnityEngine;
/// <summary>
/// 道具产出工具类
/// </summary>
public class RewardPropUtil : MonoBehaviour
{
    //获得倒计时道具的触发概率
    public static int PROP_REWARD_RATE_TIME = 30;
    //获得洗牌道具的触发概率
    public static int PROP_REWARD_RATE_SHUFFLE = 20;
    //获得hint道具的触发概率
    public static int PROP_REWARD_RATE_HINT = 50;
    //没有倒计时的关卡获得洗牌道具的触发概率
    public static int PROP_WITHOUT_TIME_REWARD_RATE_SHUFFLE = 40;
    //没有倒计时的关卡获得hint道具的触发概率
    public static int PROP_WITHOUT_TIME_REWARD_RATE_HINT = 60;

    /// <summary>
    /// 产出道具类型
    /// </summary>
    public enum REWARD_PROP
    {
        PropTime,
        PropShuffle,
        PropHint
    }

    /// <summary>
    /// 获得随机面板产出道具方法
    /// </summary>
    /// <param name="timeEnable">是否启用倒计时</param>
    public static REWARD_PROP GetRewardRandom(bool timeEnable)
    {
        // Random.Range with int arguments excludes the upper bound, so the value is 1..99
        // inclusive.
        int randomValue = UnityEngine.Random.Range(1, 100);
        Debug.Log("抽奖randomValue = " + randomValue);
        if (timeEnable)
        {
            // The three-way split uses the countdown rates as cumulative thresholds: 1..30 and
            // 31..50 take the first two branches, 51..99 the last.
            return randomValue <= PROP_REWARD_RATE_TIME ?
                REWARD_PROP.PropTime : randomValue <= PROP_REWARD_RATE_HINT ?
                    REWARD_PROP.PropShuffle : REWARD_PROP.PropHint;
        }
        // A single threshold of 40: values 1..40 take the first branch and 41..99 the second.
        return randomValue <= PROP_WITHOUT_TIME_REWARD_RATE_SHUFFLE ? REWARD_PROP.PropShuffle : REWARD_PROP.PropHint;
    }
}
