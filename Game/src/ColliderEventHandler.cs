using UnityEngine;

/// <summary>
/// Receives the other collider of a trigger event.
/// </summary>
public delegate void ColliderEventHandler(Collider other);
