/*
 * Jitters an object's local position around a stored base point for a set time. Shake records the
 * base point if no shake is running, starts the shake with StartShake, and replaces any pending
 * EndShake timer, so the latest duration wins. The component's enabled flag doubles as the shaking
 * state: Update only runs while it is set, and EndShake clears it and puts the object back at the
 * base point.
 */
using UnityEngine;

public class BattleShaker : MonoBehaviour
{
    public enum Type
    {
        Horizontal, Vertical
    }

    private Type mType;
    private float mTime;
    private Vector3 mCurPosition;
    private Vector3 mPosition; // 理论坐标

    private void OnDestroy()
    {
        // Cancels a pending EndShake so the timer does not touch a destroyed object.
        UpdateManager.GetInstance().RemoveDelayCall(EndShake);
    }

    private void Update()
    {
        mTime += Time.deltaTime;
        // Subtracting 0.05 rather than resetting keeps steps on a steady 20-per-second rhythm when
        // frames are long.
        if (mTime >= 0.05f)
        {
            mTime -= 0.05f;
            DoShake();
        }
    }

    /// <summary>
    /// 做晃动。
    /// </summary>
    private void DoShake()
    {
        mCurPosition = transform.localPosition;
        // The step scales with screen height. For example, with RealHeight 640 and a random factor
        // of 2, the step is 2 × 640 × 0.003 = 3.84 units.
        float offset = NGUITools.RandomRange(1, 4) * Config.RealHeight * 0.003f;
        if (mType == Type.Vertical)
        {
            // Each step heads back across the base point, so the object swings from side to side
            // instead of drifting.
            if (mCurPosition.y > mPosition.y)
            {
                offset = -offset;
            }
            mCurPosition.y += offset;
        }
        else
        {
            if (mCurPosition.x > mPosition.x)
            {
                offset = -offset;
            }
            mCurPosition.x += offset;
        }
        transform.localPosition = mCurPosition;
    }

    /// <summary>
    /// 开始晃动。
    /// </summary>
    /// <param name="duration">晃动时间。</param>
    public void Shake(float duration, Type type = Type.Horizontal)
    {
        if (!enabled)
        {
            mPosition = transform.localPosition;
        }
        StartShake(type);
        UpdateManager.GetInstance().RemoveDelayCall(EndShake);
        UpdateManager.GetInstance().DelayCall(EndShake, duration);
    }
    /// <summary>
    /// 开始晃动。
    /// </summary>
    public void StartShake(Type type) {
        // A shake already running keeps its type. mPosition is only captured in Shake, so calling
        // StartShake directly reuses the last stored base point.
        if (enabled)
        {
            return;
        }
        mType = type;
        mTime = 0;
        enabled = true;
    }

    /// <summary>
    /// 结束晃动。
    /// </summary>
    public void EndShake()
    {
        enabled = false;
        transform.localPosition = mPosition;
    }
}
