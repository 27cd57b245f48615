/// <summary>
/// Raised by a ListCollection with the item that was added, removed or updated (null on clear).
/// </summary>
public delegate void DataChangeHandler(object data);
