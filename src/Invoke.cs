/*
 * Deferred actions driven by EventManager ticks. Invoker counts a delay down and then runs its
 * action. KeyPressedInvoker runs its action on the first tick where any key is held. Both log any
 * exception the action throws and then unsubscribe.
 */
using System;
using UnityEngine;

public class Invoker
{
    protected Action a;
    protected float timer;

    public Invoker(Action a, float timer = 0f, bool ignoretimescale = false)
    {
        this.a = a;
        this.timer = timer;
        if (ignoretimescale == true)
        {
            EventManager.Instance.Update += Update;
        }
        else
        {
            EventManager.Instance.StepLogic += Update;
        }
    }

    protected void Update(float dt)
    {
        // The delay counts down by each tick's dt. A timer of 0 fires on the first tick; a timer
        // of 0.5 with dt 0.25 reaches 0 and fires on the second tick.
        timer -= dt;
        if (timer <= 0f)
        {
            Execute();
        }
    }

    public void Execute()
    {
        try
        {
            a();
        }
        catch (Exception e)
        {
            ConsoleLog.Log("Error invoking action " + e.Message + "\n" + e.StackTrace);
        }
        finally
        {
            Cancel();
        }
    }

    public void Cancel()
    {
        // Both events are unsubscribed because either one may hold the handler; removing a handler
        // that is absent has no effect.
        EventManager.Instance.Update -= Update;
        EventManager.Instance.StepLogic -= Update;
    }
}

public class KeyPressedInvoker
{
    protected Action a;

    public KeyPressedInvoker(Action a)
    {
        this.a = a;
        EventManager.Instance.Update += Update;
    }

    protected void Update(float dt)
    {
        if(UnityEngine.Input.anyKey)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                ConsoleLog.Log("Error invoking action " + e.Message + "\n" + e.StackTrace);
            }
            finally
            {
                EventManager.Instance.Update -= Update;
            }
        }
    }
}
