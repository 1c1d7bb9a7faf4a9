/*
 * Picks a random reward for a sign-in chest. SetRewardsList fills a shared static list for the
 * chest index. GetLuckyReward then makes a weighted draw over cumulative percents. The pick is
 * cached in a static field until someone clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LuckyConfig
{
	public const int CHEST_SIGN_IN_3 = 0;
	public const int CHEST_SIGN_IN_7 = 1;

	public static List<RewardBean> sRewards = new List<RewardBean>();
	public static int sSumPercent = 0;
	public static RewardBean mRewardBean ;

    public static RewardBean GetLuckyReward(int chestIndex)
    {
		SetRewardsList (chestIndex);
		// The first pick is cached in a static field, so later calls return the same reward
		// whatever chestIndex is passed, until mRewardBean is reset (each new LoginRewardDialog does).
		if (mRewardBean != null) {
			return mRewardBean;
		}
		// The running sum stores each reward's upper bound. Weights 33, 33, 33 give bounds 33, 66,
		// 99, and the sum is 99.
		sSumPercent = 0;
		for (int i = 0; i < sRewards.Count; i++) {
			sSumPercent = sRewards[i].mPercent + sSumPercent;
			sRewards[i].mRightPercent = sSumPercent;
		}
		// The int overload of Random.Range excludes the upper bound, so the draw is 0..98. A draw
		// of 40 falls under 66 and picks the second reward.
		int randomValue = Random.Range(0, sSumPercent);
		for (int i = 0; i < sRewards.Count; i++) {
			if (randomValue < sRewards[i].mRightPercent) {
				mRewardBean = sRewards[i];
				return mRewardBean;
			}
		}
		mRewardBean = sRewards[0];
		return mRewardBean;
    }

	static void SetRewardsList(int chestIndex){
		// An index with no case leaves the list from the previous call unchanged.
		switch (chestIndex) {
		case CHEST_SIGN_IN_3:
			sRewards.Clear ();
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_COIN, 33, 50, 0));
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_COIN, 33, 60, 0));
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_DISCOUNT, 33, 0, 5));
			break;
		case CHEST_SIGN_IN_7:
			sRewards.Clear ();
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_COIN, 33, 100, 0));
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_COIN, 33, 120, 0));
			sRewards.Add (RewardBean.Create (string.Empty, RewardBean.KIND_DISCOUNT, 33, 0, 5));
			break;
		}
	}
}
