/// <summary>
/// A named timer of a RunLUA (setTimer): counts up to targetTime while enabled, then reports
/// timerDone and RunLUA runs doneScript; a looping timer starts again on the next tick.
/// </summary>
public class LuaTimer
{
    public float targetTime;
    public string doneScript;
    public bool loopTimer;
    public bool enabled;
    public bool timerDone;
    private float time;

    public LuaTimer(float targetTime, string doneScript, bool loopTimer, bool enabled)
    {
        this.targetTime = targetTime;
        this.doneScript = doneScript;
        this.loopTimer = loopTimer;
        this.enabled = enabled;
    }

    public void reset()
    {
        time = 0;
        timerDone = false;
    }

    public float timeLeft()
    {
        return timerDone ? 0 : System.Math.Max(0, targetTime - time);
    }

    /// <summary>
    /// Adds dt and returns true on the tick the timer becomes due. A done looping timer restarts
    /// here, keeping the time that ran over.
    /// </summary>
    public bool tick(float dt)
    {
        if (!enabled) return false;
        if (timerDone)
        {
            if (!loopTimer) return false;
            timerDone = false;
            time -= targetTime;
        }
        time += dt;
        if (time < targetTime) return false;
        timerDone = true;
        return true;
    }
}
