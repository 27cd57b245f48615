/*
 * Holds one string key, equal to ForceCollectionEventType.OPEN_FORCE_COLLECTION.
 */
using System.Runtime.CompilerServices;

public class ForceCollection
{
	public const string OPEN_FORCE_COLLECTION = "open_force_collection";
}
