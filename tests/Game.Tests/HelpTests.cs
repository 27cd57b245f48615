using UnityEngine;
using Xunit;

// Help: one title per option from the More panel, the chosen entry's text beside them
[Collection("Engine")]
public class HelpTests : CityTest
{
    private const string HELP = "Index/City/ModulePanel/Help/View/";

    [Fact]
    public void ASecondTitlesSecondEntryShowsItsTextAndOnlyThatTitleIsOpen()
    {
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/Navigations/More");
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/MorePanel/Help");
        string titles = HELP + "TitleScrollView/ListContent/";
        Assert.Equal("Tap an empty plot to build a House, a Farm or a Storage.", TestSupport.Text(HELP + "TextScrollView/Label"));

        TestSupport.Click(titles + "Title2");
        Assert.Equal("Troops", TestSupport.Text(titles + "Title2/lbTitle"));
        Assert.True(Engine.Find(titles + "Title2").GetComponent<UIToggle>().value);
        Assert.False(Engine.Find(titles + "Title1").GetComponent<UIToggle>().value);
        TestSupport.Click(titles + "Title2/Tween/1");
        // the entry's '#' is a line break
        Assert.Equal("Wounded soldiers wait in the hospital.\nHeal them before they are lost.", TestSupport.Text(HELP + "TextScrollView/Label"));
        // the closed title's entries are hidden and a touch on one does nothing
        Assert.False(Engine.Find(titles + "Title1/Tween").activeSelf);
        UICamera.Notify(Engine.Find(titles + "Title1/Tween/1"), "OnClick", null);
        Assert.Equal("Wounded soldiers wait in the hospital.\nHeal them before they are lost.", TestSupport.Text(HELP + "TextScrollView/Label"));
    }
}
