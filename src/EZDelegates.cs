using UnityEngine;

/// <summary>
/// Input delegate. Used to register a callback that is called when
/// a widget recieves input from the EZInputManager
/// </summary>
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

/// <summary>
/// Value changed delegate. Used to register a callback for applications 
/// that want to be immediately notified when the value of a widget
/// has changed
/// </summary>
public delegate void EZValueChangedDelegate(IUIObject obj);
