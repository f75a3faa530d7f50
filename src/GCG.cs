/*
 * When check is true, Init creates a GCG instance and passes it to Debug.Log.
 */
using UnityEngine;

public class GCG
{
    public GCG()
    {
        
    }
    public static void Init(bool check)
    {
        if (check)
        {
            GCG gcg = new GCG();
            Debug.Log(gcg);
        }

    }

    public void Dump()
    {
        
    }
}
