/// <summary>
/// An observer of a model notification; it receives the data the model sends with it.
/// </summary>
public delegate void NotificationObserver(object data);
