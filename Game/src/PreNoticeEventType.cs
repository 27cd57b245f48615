/*
 * Three preview-related string keys as PascalCase constants.
 */
using System.Runtime.CompilerServices;

public class PreNoticeEventType
{
	public const string OPEN_OMM = "OpenOMM";

	public const string OPEN_FRONT = "OpenFront";

	public const string DOWNLOAD = "DownLoad";
}
