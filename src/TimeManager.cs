/*
 * Tracks time in three ways: play time accumulated per frame, wall-clock seconds and days counted
 * from a fixed reference date, and how long the app spent paused in the background.
 */
using UnityEngine;
using System;

public class TimeManager: MonoBehaviourSingleton<TimeManager>
{
    private float gameTime;
    private float scaledGameTime;

    double pauseTime;
    private double pausedTime;

    // Use this for initialization
    void Start () {
		
	}

    // Update is called once per frame
    void Update () {
        // Unscaled time keeps counting when Time.timeScale is 0, while the scaled total freezes
        // with it.
        gameTime += Time.unscaledDeltaTime;
        scaledGameTime += Time.deltaTime;
    }

    public int GetCurrentDay()
    {
        // Integer-truncates elapsed seconds divided by 86400, giving whole days since the
        // reference.
        return (int)(System.DateTime.Now.Subtract(new DateTime(2019, 1, 1)).TotalSeconds / 86400);
    }

    public int GetCurrentTime()
    {
        return (int)System.DateTime.Now.Subtract(new DateTime(2019,1,1)).TotalSeconds;
    }

    public float GetGameTime()
    {
        return gameTime;
    }

    public float GetScaledGameTime()
    {
        return scaledGameTime;
    }


    public double GetPausedTime()
    {
        return pausedTime;
    }
    public int GetNextDayRemainTime()
    {
        int currentTime = (int)System.DateTime.Now.Subtract(new DateTime(2019, 1, 1)).TotalSeconds;

        int tomorrow = (int)System.DateTime.Now.AddDays(1).Subtract(new DateTime(2019, 1, 1)).TotalSeconds;
        // Rounds tomorrow down to a day boundary. For example, with currentTime 100000, tomorrow
        // is 186400, which rounds down to 172800, so 72800 seconds remain.
        int day = tomorrow - (tomorrow % 86400);

        return day - currentTime;
    }

    void OnApplicationPause(bool pause)
    {
        if (pause == false)
        {
            // On resume, stores the seconds since the recorded pause. If no pause has been
            // recorded yet, pauseTime is 0 and the result is 0.
            this.pausedTime = pauseTime > 0 ? this.GetCurrentTime() - pauseTime : 0;
        }
        else
        {
            this.pauseTime = this.GetCurrentTime();
        }
    }
}
