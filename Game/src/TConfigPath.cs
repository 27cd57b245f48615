using System;

/// <summary>
/// Names the file an Xml table class is read from, e.g. [TConfigPath("XMLThero")] on XmlHero.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class TConfigPath : Attribute
{
    public string path;

    public TConfigPath(string path)
    {
        this.path = path;
    }
}
