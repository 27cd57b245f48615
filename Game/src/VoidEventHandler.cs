/// <summary>
/// A handler with no arguments: timers, delayed calls, validate and close notifications.
/// </summary>
public delegate void VoidEventHandler();
