/*
 * Plain, non-serialized pairing of a received BigMapBuffValue with its XmlBigMapBuyBuff record.
 */
using UnityEngine;
public class BigMapBuffTypeValue : object 
{
	public BigMapBuffValue value;
	public XmlBigMapBuyBuff xml;
}
