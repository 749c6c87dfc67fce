/*
 * Applies global time effects to Time.timeScale through a scene singleton that is found lazily
 * with FindObjectOfType. FreezeFrame stops time for a real-time interval, SlowDown eases the scale
 * down to a minimum, and ResetSpeed brings it back to 1. Each static entry point stops that
 * effect's own running coroutine before starting a new one, but the three effects do not cancel
 * each other. The routines use unscaled time, because scaled waits stall while timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeController : MonoBehaviour
{
    private static TimeController _instance;
    public static TimeController Instance
    {
        get
        {
            // Caches the first TimeController found. If none exists, Instance is null and the
            // static methods below throw NullReferenceException.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<TimeController>();
            }
            return _instance;
        }
    }


    public static void FreezeFrame()
    {
        var timeController = Instance;
        if (timeController._freezeFrameCoroutine != null)
        {
            timeController.StopCoroutine(timeController._freezeFrameCoroutine);
        }
        timeController._freezeFrameCoroutine = timeController.StartCoroutine(timeController.FreezeFrameRoutine());
    }

    IEnumerator FreezeFrameRoutine()
    {
        Time.timeScale = 0;
        // This wait must be realtime: with timeScale at 0, a scaled WaitForSeconds would never
        // finish.
        yield return new WaitForSecondsRealtime(BlitzConstants.FREEZE_FRAME_TIME);
        Time.timeScale = 1;
    }

    public static void SlowDown()
    {
        var timeController = Instance;
        if (timeController._slowDownCoroutine != null)
        {
            timeController.StopCoroutine(timeController._slowDownCoroutine);
        }
        timeController._slowDownCoroutine = timeController.StartCoroutine(timeController.SlowDownRoutine());
    }

    IEnumerator SlowDownRoutine()
    {
        while (Time.timeScale > BlitzConstants.SLOW_DOWN_MIN_TIMESCALE)
        {
            // Unscaled delta keeps the rate at TIME_TRANSITION_SPEED per real second, so the
            // slowdown does not itself slow as timeScale drops.
            Time.timeScale -= BlitzConstants.TIME_TRANSITION_SPEED * Time.unscaledDeltaTime;
            yield return null;
            // Clamps any overshoot so the scale settles exactly on the minimum, which also ends
            // the loop.
            if (Time.timeScale < BlitzConstants.SLOW_DOWN_MIN_TIMESCALE)
            {
                Time.timeScale = BlitzConstants.SLOW_DOWN_MIN_TIMESCALE;
            }
        }
    }

    public static void ResetSpeed()
    {
        var timeController = Instance;
        if (timeController._resetSpeedCoroutine != null)
        {
            timeController.StopCoroutine(timeController._resetSpeedCoroutine);
        }
        timeController._resetSpeedCoroutine = timeController.StartCoroutine(timeController.ResetSpeedRoutine());
    }

    IEnumerator ResetSpeedRoutine()
    {
        while (Time.timeScale < 1)
        {
            // Adding 1 per frame brings any scale in [0, 1) to at least 1 in one step. The clamp
            // then trims overshoot; for example, 0.3 + 1 = 1.3 becomes 1.
            Time.timeScale += 1;
            yield return null;
            if (Time.timeScale > 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    private Coroutine _freezeFrameCoroutine;
    private Coroutine _slowDownCoroutine;
    private Coroutine _resetSpeedCoroutine;
}
