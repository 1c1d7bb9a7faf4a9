/*
 * Flies a coin along a quadratic Bézier curve from an origin to a terminus, moving one sampled
 * point per frame. Callers set the ends, layer, flags and listener, then call initBezier before
 * the first Update. The listener is told 15 points before the end, and the coin destroys itself
 * after the last point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ValratorCoinController : MonoBehaviour
{
    public Animator m_Animator;

    private OnValratorCoinReach mReachListener;
    private Transform mStartTransform;
    private Transform mEndTransform;
    private int mCurrentLayer;
    private bool isFirstValratorCoin;
    private bool isLastValratorCoin;

    public delegate void OnValratorCoinReach(bool playSound, int entrance, bool lastCoin);

    public const int VALRATOR_COIN_LAYER_CROSSWORDMAIN = 0;

    public const int VALRATOR_COIN_LAYER_COMPLETEMAIN = 1;

    public const int VALRATOR_COIN_LAYER_HOME = 2;

    public const int VALRATOR_COIN_LAYER_DAILY_CHALLENGE = 3;

    public const int VALRATOR_COIN_LAYER_TOPLEVELSMAIN = 4;

    public const int VALRATOR_COIN_LAYER_MIDLEVELSMAIN = 5;

    public const int VALRATOR_COIN_LAYER_MATRIXMODEMAIN = 6;

    public const int VALRATOR_COIN_LAYER_SIGN_IN_DIALOG = 7;

    public const int VALRATOR_COIN_LAYER_PIGGY_BANK_COMPLETE_DIALOG = 8;

    public const int VALRATOR_COIN_LAYER_SHOP = 9;

    private List<Vector3> mControlPoints = new List<Vector3>();

    private List<Vector3> point = new List<Vector3>();

    private int mCount = 1;

    void Start()
    {
        mStartTransform = transform;
    }

    void Update()
    {
        // With 40 points the listener fires at step 25. With 15 points or fewer it never fires,
        // since the step starts at 1.
        if (mCount == Mathf.Max(point.Count - 15, 0))
        {
            if (mReachListener != null)
            {
                mReachListener(isFirstValratorCoin, mCurrentLayer, isLastValratorCoin);
            }
            m_Animator.SetTrigger("hide");
        }

        // Without initBezier the list is empty, so the coin is destroyed 0.7 s later.
        if (mCount >= point.Count)
        {
            Invoke("OnDestroy", 0.7f);
        }
        else
        {
            transform.localPosition = Vector3.Lerp(point[mCount - 1], point[mCount], 1f);
            mCount++;
        }

    }

    public void setTerminus(Transform terminus)
    {
        this.mEndTransform = terminus;
    }

    public void setOrigin(Transform origin)
    {
        this.mStartTransform = origin;
    }

    public void initBezier(int samplingRate)
    {
        // At most 70 points are sampled.
        samplingRate = Mathf.Min(samplingRate, 60);
        mControlPoints.Add(mStartTransform.position);
        // The middle control point sits halfway between the ends but at the end's height, so (0,0)
        // to (4,2) gives (2,2).
        Vector3 middleV = (mStartTransform.position + mEndTransform.position) / 2;
        middleV.y = mEndTransform.position.y;
        mControlPoints.Add(middleV);
        mControlPoints.Add(mEndTransform.position);
        Init(samplingRate + 10);
    }

    private void Init(int n)
    {
        point = new List<Vector3>();
        for (int i = 0; i < n; i++)
        {
            // t runs from 0 to 1 inclusive, so the first point is the origin and the last is the
            // terminus.
            Vector3 m1 = Vector3.Lerp(mControlPoints[0], mControlPoints[1], i / (n - 1f));
            Vector3 m2 = Vector3.Lerp(mControlPoints[1], mControlPoints[2], i / (n - 1f));
            Vector3 m3 = Vector3.Lerp(m1, m2, i / (n - 1f));
            point.Add(m3);
        }
    }

    public void OnDestroy()
    {
        mReachListener = null;
        Destroy(this.gameObject);
    }

    public void setCurrentLayer(int currentLayer)
    {
        mCurrentLayer = currentLayer;
    }

    public void setFirstValratorCoin(bool valratorCoin)
    {
        isFirstValratorCoin = valratorCoin;
    }

    public void setLastValratorCoin(bool last)
    {
        isLastValratorCoin = last;
    }

    public void setValratorCoinReachListener(OnValratorCoinReach listener)
    {
        mReachListener = listener;
    }

}
