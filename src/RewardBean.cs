/// <summary>
/// Describes one chest reward: its kind, coin count or discount, and weight. mRightPercent is
/// filled in by LuckyConfig as a cumulative bound, and Create leaves it at 0.
/// </summary>
public class RewardBean {
    public const int KIND_COIN = 0;
	public const int KIND_DISCOUNT = 1;

    public string mName;
    public int mCoinCount;
    public int mDiscount;
    public int mPercent;
    public int mKind;
    public int mRightPercent;

	public static RewardBean Create(string name, int kind, int percent, int coinCount, int discount){
		RewardBean bean = new RewardBean ();
		bean.mName = name;
		bean.mKind = kind;
		bean.mPercent = percent;
		bean.mCoinCount = coinCount;
		bean.mDiscount = discount;
		return bean;
	}
}
