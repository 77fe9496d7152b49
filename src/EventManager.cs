/*
 * A single hub of game events. Callers raise each event through its matching method, which does
 * nothing when there are no subscribers. The hub also creates delayed invokers that hook into its
 * two tick events.
 */
using System;
using UnityEngine;

class EventManager
{
    /// <summary>
    /// Invoker subscribes to Update when told to ignore time scale, and to StepLogic otherwise.
    /// </summary>
    public event UpdateTickDelegate StepLogic;
    public event UpdateTickDelegate Update;
    public event SimpleDelegate OnEnterBackGround;
    public event SimpleDelegate OnEnterForeGround;
    public event SimpleDelegate OnProfileChanged;
    public event SimpleDelegate OnProfileLoaded;
    public event SimpleDelegate OnReceiveMessages;
    public event SimpleDelegate OnFacebookLoaded;
    public event ObjectDelegate OnSelectObject;
    public event SimpleDelegate OnUnSelectObject;
    public event SimpleDelegate OnPlayerDie;

    public object SelectedObject;

    private static EventManager m_eventManager = new EventManager();
    public static EventManager Instance { get { return m_eventManager; } }

    public void DoStepLogic(float _fDelta)
    {
        if (StepLogic != null) StepLogic(_fDelta);
    }

    public void DoUpdate(float _fDelta)
    {
        if (Update != null) Update(_fDelta);
    }

    public void EnterBackGround()
    {
        if (OnEnterBackGround != null) OnEnterBackGround();
    }

    public void EnterForeGround()
    {
        if (OnEnterForeGround != null) OnEnterForeGround();
    }

    public void ProfileChanged()
    {
        if (OnProfileChanged != null) OnProfileChanged();
    }

    public void ProfileLoaded()
    {
        if (OnProfileLoaded != null) OnProfileLoaded();
    }

    public void ReceiveMessages()
    {
        if (OnReceiveMessages != null) OnReceiveMessages();
    }

    public void FacebookLoaded()
    {
        if (OnFacebookLoaded != null) OnFacebookLoaded();
    }

    public void PlayerDie()
    {
        if (OnPlayerDie != null) OnPlayerDie();
    }

    /// <summary>
    /// Unselect always fires first. Selecting the held object again toggles it off: select A, then
    /// A again, and SelectedObject is null with no select event. Selecting B while holding A fires
    /// unselect, then select(B). Passing null clears the selection without a select event.
    /// </summary>
    public void SelectObject(object o)
    {
        if (OnUnSelectObject != null) OnUnSelectObject();
        if (SelectedObject != o)
        {
            SelectedObject = o;
            if (o != null && OnSelectObject != null) OnSelectObject(o);
        }
        else
        {
            SelectedObject = null;
        }      
    }

    public Invoker InvokeNextFrame(Action a)
    {
        // A zero delay on the Update tick, so the action runs on the next raise of Update.
        return new Invoker(a, 0f, true);
    }

    public Invoker InvokeInTime(float time, Action a, bool ignoretimescale = false)
    {
        return new Invoker(a, time, ignoretimescale);
    }

    public KeyPressedInvoker InvokeOnKeyPressed(Action a)
    {
        return new KeyPressedInvoker(a);
    }
}
