// Stands in for iTween: ValueTo, MoveBy and RotateBy run over time from Update, with easing, delay and loops, and call onupdate/oncomplete by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind
    {
        Value,
        MoveBy,
        RotateBy
    }

    private Kind m_kind;
    private Hashtable m_args;
    private float m_time;
    private float m_delay;
    private string m_easeType;
    private string m_loopType;
    private float m_from;
    private float m_to;
    private Vector3 m_amount;
    private float m_applied;
    private float m_runningTime;
    private bool m_reverse;
    private bool m_stopped;

    /// <summary>
    /// Makes the argument table from name, value pairs; names are matched without case.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash takes name, value pairs: " + args.Length + " arguments given");
            return null;
        }

        for (int i = 0; i < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Runs a float from "from" to "to" and sends each value to the "onupdate" method.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Value);
        tween.m_from = Convert.ToSingle(args["from"]);
        tween.m_to = Convert.ToSingle(args["to"]);
    }

    /// <summary>
    /// Moves the object by "amount" (or "x", "y", "z") along its own axes.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.MoveBy);
        tween.m_amount = ReadAmount(args);
    }

    /// <summary>
    /// Turns the object by "amount" (or "x", "y", "z") given in full turns: .25 is 90 degrees.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.RotateBy);
        tween.m_amount = ReadAmount(args) * 360f;
    }

    /// <summary>
    /// Stops and removes every tween running on the object.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.m_stopped = true;
            Destroy(tween);
        }
    }

    private static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_args = args;
        tween.m_time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.m_delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.m_easeType = args.Contains("easetype") ? args["easetype"].ToString() : "easeOutExpo";
        tween.m_loopType = args.Contains("looptype") ? args["looptype"].ToString() : "none";
        return tween;
    }

    private static Vector3 ReadAmount(Hashtable args)
    {
        if (args.Contains("amount"))
        {
            return (Vector3)args["amount"];
        }

        Vector3 amount = Vector3.zero;
        if (args.Contains("x"))
        {
            amount.x = Convert.ToSingle(args["x"]);
        }
        if (args.Contains("y"))
        {
            amount.y = Convert.ToSingle(args["y"]);
        }
        if (args.Contains("z"))
        {
            amount.z = Convert.ToSingle(args["z"]);
        }
        return amount;
    }

    private void Update()
    {
        if (m_stopped)
        {
            return;
        }

        if (m_delay > 0f)
        {
            m_delay -= Time.deltaTime;
            return;
        }

        m_runningTime += Time.deltaTime;
        if (m_runningTime < m_time)
        {
            float percentage = m_runningTime / m_time;
            Apply(Ease(m_reverse ? 1f - percentage : percentage));
            return;
        }

        Apply(m_reverse ? 0f : 1f);
        Complete();
    }

    private void Complete()
    {
        switch (m_loopType)
        {
            case "none":
                m_stopped = true;
                Destroy(this);
                break;

            case "loop":
                // Back to the start: a MoveBy or RotateBy jumps back before it runs again.
                Apply(0f);
                m_runningTime = 0f;
                break;

            case "pingPong":
                m_reverse = !m_reverse;
                m_runningTime = 0f;
                break;

            default:
                throw new NotSupportedException("iTween loop type " + m_loopType);
        }

        CallBack("oncomplete");
    }

    /// <summary>
    /// Puts the tween at the eased fraction: a value is sent to "onupdate", a move or turn is
    /// applied as the difference from the last fraction.
    /// </summary>
    private void Apply(float eased)
    {
        switch (m_kind)
        {
            case Kind.Value:
                CallBack("onupdate", m_from + (m_to - m_from) * eased);
                break;

            case Kind.MoveBy:
                transform.Translate(m_amount * (eased - m_applied), Space.Self);
                break;

            case Kind.RotateBy:
                transform.Rotate(m_amount * (eased - m_applied), Space.Self);
                break;
        }
        m_applied = eased;
    }

    private void CallBack(string callbackType, object value = null)
    {
        if (!m_args.Contains(callbackType))
        {
            return;
        }

        GameObject target = m_args.Contains(callbackType + "target") ? (GameObject)m_args[callbackType + "target"] : gameObject;
        string method = m_args[callbackType].ToString();
        if (value != null)
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }

    private float Ease(float t)
    {
        switch (m_easeType)
        {
            case "linear":
                return t;

            case "easeOutExpo":
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);

            case "easeInOutExpo":
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);

            case "easeInOutBack":
                {
                    const float s = 1.70158f * 1.525f;
                    if (t < 0.5f)
                    {
                        float u = 2f * t;
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    }
                    float v = 2f * t - 2f;
                    return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
                }

            default:
                throw new NotSupportedException("iTween ease type " + m_easeType);
        }
    }
}
