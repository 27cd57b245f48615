/// <summary>
/// A handler that receives an event name and its data, as item renderers and lists raise them,
/// e.g. ("Select", data).
/// </summary>
public delegate void TypeEventHandler(string type, object data);
