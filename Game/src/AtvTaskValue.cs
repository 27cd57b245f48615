/*
 * Client-side record pairing task progress with two XML entries; the constructor starts both
 * counters at 0 and both references at null.
 */
using ProtoBuf;

public class AtvTaskValue {
	public int process;
	public int finish;
	public XmlMissionInterface xmlJump;
	public XmlAtvTask xmlAtv;

	public AtvTaskValue ()
	{
		process = finish = 0;
		xmlJump = null;
		xmlAtv = null;
	}
}
