/*
 * Sends onTimeTick through SendMessage each time the level's current interval elapses, counting
 * down per frame while running and not paused. onGameStart reads the interval from levels and
 * starts counting, onTimeTick adds the next interval, and the other messages pause, resume, stop,
 * start or force an immediate tick.
 */
using System;
using UnityEngine;

[Serializable]
public class Timer : MonoBehaviour
{
    public float interval;
    public float countdown;
    public bool running, paused;
    public LevelData levels;

    public Timer()
    {
        interval = 1.0f;
    }


    // initialization
    //-----------------------------------------------------

    // Use this for initialization
    public virtual void Start()
    {
        countdown = 0;
        running = false;
        paused = false;
    }

    public virtual void onGameStart()
    {
        interval = levels.getCurrentInterval();
        countdown = interval;
        running = true;
        paused = false;
    }

    //-----------------------------------------------------
    public virtual void onGameOver()
    {
        running = false;
    }


    // run commands
    //-----------------------------------------------------
    public virtual void onQuickTick()
    {
        // Zero makes the next Update send onTimeTick, provided running is true and paused is
        // false.
        countdown = 0;
    }
    public virtual void onTimerPause()
    {
        paused = true;
    }

    public virtual void onTimerResume()
    {
        paused = false;
    }


    public virtual void onTimerStop()
    {
        running = false;
    }

    public virtual void onTimerStart()
    {
        running = true;
    }


    // time's a tickin'
    //-----------------------------------------------------

    public virtual void onTimeTick()
    {
        interval = levels.getCurrentInterval();
        // Adding rather than assigning keeps any overshoot: with interval 1.0 and countdown at
        // -0.02, the next tick is 0.98 s away. If the interval is shorter than a frame, countdown
        // can stay at or below zero, and a tick then fires every frame.
        countdown += interval;
    }


    // called per frame
    //-----------------------------------------------------
    // Update is called once per frame
    public virtual void Update()
    {

        if (running)
        {
            if (!paused)
            {
                countdown -= Time.deltaTime;
                if (countdown <= 0)
                   SendMessage("onTimeTick");

            }
        }
    }
}
