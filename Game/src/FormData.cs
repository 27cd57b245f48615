/*
 * Plain holder, not a protobuf contract, pairing a FormValue with two local boolean flags.
 */
using ProtoBuf;

public class FormData
{
	public FormValue formValue;

	public bool isSelect;

	public bool isFlag;
}
