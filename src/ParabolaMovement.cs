/*
 * Moves the object from its start position to Target along a parabola. Start fixes the flight time
 * from straight-line distance over ShotSpeed and solves the launch velocity for that time under
 * gravity g. FixedUpdate then steps velocity plus accumulated gravity until the time is used up.
 */
using System;
using UnityEngine;

public class ParabolaMovement : MonoBehaviour
{
    public Action CompleteCallback;
    private float time = 0;
    public float ShotSpeed = 20;
    public Vector3 Target;
    private Vector3 speed;
    public float g = -20;
    private Vector3 Gravity;
    private Vector3 currentAngle;
    private float dTime;
    
    private void Start()
    {
        time = Vector3.Distance(transform.position, Target) / ShotSpeed;
        // The vertical part solves vy*t + 0.5*g*t² = dy; e.g. distance 40, ShotSpeed 20, so time
        // is 2, and with dy 0 and g -20 the result is vy = 20.
        speed = new Vector3((Target.x - transform.position.x) / time, (Target.y - transform.position.y) / time - 0.5f * g * time, (Target.z - transform.position.z) / time);
        
        Gravity = Vector3.zero;

    }
   
    private void FixedUpdate()
    {
        if (dTime < time)
        {
             
            Gravity.y =  g * (dTime += Time.fixedDeltaTime);
            transform.position += (speed + Gravity) * Time.fixedDeltaTime;
            // The snap to Target happens only when a callback is set, and after the callback has
            // run.
            if (dTime >= time && CompleteCallback != null)
            {
                CompleteCallback();
                transform.position = Target;
            }
        }


    }
}
