/// <summary>
/// A handler that receives one value: delayed calls with data, popup results, load callbacks.
/// </summary>
public delegate void EventHandler(object data);
