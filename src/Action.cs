/*
 * Serializable data for clickable menu entries and their nesting levels, plus a wrapper for one
 * event and the time-of-day settings given to Cont during scene setup.
 */
using UnityEngine;
using System;

[Serializable]
public class Action : Event {
	public int aboutNum = 0;
	public bool hide = false;
	public Font font;
	public Color textColor = Color.white;
	/// <summary>
	/// ClickObject.Choose sends this method name to controller, or to the clicked object when
	/// controller is null. An empty string skips the send.
	/// </summary>
	public string message;
	public int messageNum = 0;
	public GameObject controller;
	public int nextSelect = 0;
	/// <summary>
	/// A nonzero value is passed to Cont.use.EventStart after the message. Zero starts no event.
	/// </summary>
	public int eventsNum = 0;
}

[Serializable]
public class MainActions : Action {
	public Action[] actions;
}

[Serializable]
public class SubmenuAction : Action {
	public Action[] submenu;
}

[Serializable]
public class MenuAction : Action {
	public SubmenuAction[] submenu;
}

[Serializable]
public class ActionEvents {
	public MainEvent @event;
}

[Serializable]
public class Times {
	public Vector2 hours;
	public Light[] lights;
	public GameObject[] objs;
	public Color dirLight, guiColor;
	public Material winMaterial;
}
