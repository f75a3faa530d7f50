// Stand-in for iTween (not the real iTween): linear ValueTo/MoveTo tweens run from the target's frames.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable args;
    private bool move, started, done;
    private float elapsed, duration, from, to;
    private Vector3 start, end;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, false);
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, true).end = (Vector3)args["position"];
    }

    private static iTween Launch(GameObject target, Hashtable args, bool move)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.move = move;
        // Only time, position, from, to and the onupdate and oncomplete keys are read here;
        // easetype, delay and looptype are ignored, unlike iTween, which honours them.
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        return tween;
    }

    private void Update()
    {
        if (done || args == null)
        {
            return;
        }
        if (!started)
        {
            started = true;
            start = transform.position;
        }
        elapsed += Time.deltaTime;
        float p = duration <= 0f || elapsed >= duration ? 1f : elapsed / duration;
        if (move)
        {
            transform.position = start + (end - start) * p;
        }
        else if (args.ContainsKey("onupdate"))
        {
            GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
            receiver.SendMessage((string)args["onupdate"], from + (to - from) * p);
        }
        if (p < 1f)
        {
            return;
        }
        done = true;
        if (args.ContainsKey("oncomplete"))
        {
            GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
            receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
        }
        Destroy(this);
    }
}
