/*
 * Two force-collection keys. OPEN_FORCE_COLLECTION equals ForceCollection.OPEN_FORCE_COLLECTION.
 */
using System.Runtime.CompilerServices;

public class ForceCollectionEventType
{
	public const string OPEN_FORCE_COLLECTION = "open_force_collection";

	public const string FORCE_COLLECTION = "force_collection";
}
