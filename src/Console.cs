/*
 * Keeps one console overlay of numbered command buttons, shown or hidden by adding or removing its
 * container on the Futile stage. AddCommand stacks each new button 20 units below the previous
 * one, counting down from the screen top. HandleKeyEvent runs a command on keys 1 to 5 and then
 * closes the overlay. Toggle and Close share the active flag, which keeps the container from being
 * added or removed twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Console {
	protected bool active = false;
	protected FContainer consolecontainer = new FContainer();

	private static Console m_instance = new Console();
	protected List<ConsoleCommand> commandlist = new List<ConsoleCommand>();

	public static Console Instance {
        get { return m_instance; }
    }

	public FContainer Container {
		get { return consolecontainer; }
	}

    public void AddCommand(string name, Action a)
    {
 		// Numbers start at 1, so each label matches its key: the first command is shown as 1 and
 		// Alpha1 runs index 0.
 		ConsoleCommand button = new ConsoleCommand(commandlist.Count+1, name, a);
 
		commandlist.Add(button);
		// For example, the third command sits at a y of screen height minus 60.
		button.SetPosition(0 , Futile.screen.height - commandlist.Count*20);
		consolecontainer.AddChild(button);
		ConsoleLog.Log("AddCommand " + name);
    }
    public void HandleKeyEvent()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            commandlist[0].Command();
            Instance.Close();
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            commandlist[1].Command();
            Instance.Close();
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            commandlist[2].Command();
            Instance.Close();
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            commandlist[3].Command();
            Instance.Close();
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            commandlist[4].Command();
            Instance.Close();
        }
    }

	public void Toggle() {
		if (!active) {
			Futile.stage.AddChild(Container);
		} else {
			Futile.stage.RemoveChild(Container);
		}
		active = !active;
        ConsoleLog.Log((active? "Console ON " : "Console OFF ") + commandlist.Count.ToString());
	}
    public void Close()
    {
        // Checking the flag avoids removing a container that is not on the stage.
        if (active)
        {
            Futile.stage.RemoveChild(Container);
            active = false;
        }
    }
}
