/*
 * Row record pairing an id with level and tech experience values.
 */
using UnityEngine;

public class XmlTechExp
{
    public int id;
    public int level_exp;
    public int tech_exp;
}
