/*
 * Tests how data tables are read. Each call runs LoadController's non-public ReadXml through
 * reflection, on a component on a new GameObject. The tests pass in either a shipped table file or
 * an inline XML string, then read the rows back directly or through XmlModel.GetXmlItem. The
 * "Engine" collection makes xUnit run these tests one after another with the other engine tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DataTests
{
    // LoadController.ReadXml, the private reader every table goes through
    private static Dictionary<string, object> ReadXml(string text, string name)
    {
        LoadController controller = new GameObject("Load").AddComponent<LoadController>();
        // Instance | NonPublic is needed to find a private instance method; if the method is not
        // found, read is null and Invoke throws.
        MethodInfo read = typeof(LoadController).GetMethod("ReadXml", BindingFlags.Instance | BindingFlags.NonPublic);
        return (Dictionary<string, object>)read.Invoke(controller, new object[] { text, name });
    }

    [Fact]
    public void ShippedBuildTableLoadsThroughReadXmlAndServesItsRows()
    {
        XmlModel model = new XmlModel();
        // The name passed to ReadXml chooses the row class, and the same name is the key XmlModel
        // files the table under.
        model.AddXml("XmlBuild", ReadXml(File.ReadAllText(Path.Combine(TestSupport.DataFolder(), "xml/en/xmltbuild")), "XmlBuild"));

        XmlBuild town = model.GetXmlItem<XmlBuild>(22000001);
        Assert.Equal("Town", town.key);
        Assert.Equal(120, town.y);
        Assert.Equal(1, town.open_point);
        // attributes a row leaves out read as empty strings, not null
        Assert.Equal(string.Empty, model.GetXmlItem<XmlBuild>(21000001).skin);
    }

    [Fact]
    public void RowWithoutKeyIsSkippedAndArrayColumnsFillByNumber()
    {
        // The first row has no id attribute, so it has no key and is dropped; the second row sets
        // only award_1 and award_3.
        string text = "<dataset><data award_id=\"no key\"/><data id=\"7\" award_1=\"a\" award_3=\"c\"/></dataset>";
        Dictionary<string, object> rows = ReadXml(text, "XmlWorldBossReward");

        Assert.Single(rows);
        XmlWorldBossReward row = (XmlWorldBossReward)rows["7"];
        // award_1 fills slot 0 and award_3 fills slot 2, leaving slots 1 and 3 null, while the
        // missing scalar award_id reads as an empty string.
        Assert.Equal(new string[] { "a", null, "c", null }, row.award_);
        Assert.Equal(string.Empty, row.award_id);
    }

    [Fact]
    public void MissingKeyLogsTheWarningAndReadsAsNull()
    {
        XmlModel model = new XmlModel();
        model.AddXml("XmlLanguage", ReadXml(File.ReadAllText(Path.Combine(TestSupport.DataFolder(), "language/en/slg_common")), "XmlLanguage"));
        XmlLanguage row = null;

        // Captured runs the lookup and returns what was logged meanwhile, so the warning can be
        // checked.
        string log = TestSupport.Captured(_ => row = model.GetXmlItem<XmlLanguage>("no_such_key"));

        Assert.Null(row);
        Assert.Contains("Warning:XmlLanguage.xml is not found key 'no_such_key'", log);
        // After a miss, a key that exists still resolves.
        Assert.Equal("OK", model.GetXmlItem<XmlLanguage>("com_confirm").value);
    }
}
