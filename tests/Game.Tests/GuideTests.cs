using UnityEngine;
using Xunit;

// The guide: a new character, as the server's enter reply (1-2) marks it (is_newer 0, step_point 2),
// is guided from the city.
[Collection("Engine")]
public class GuideTests : CityTest
{
    [Fact]
    public void ANewCharacterIsGuidedToTheTasksAndTheSmithy()
    {
        Assert.Equal("A new lord arrives at Riverside. The town is small, but it is yours.", TestSupport.Text("Index/Guide/Story/Label"));
        TestSupport.Click("Index/Guide/Story/btnConfirm");
        Assert.Equal("Welcome, my lord. Your tasks tell you what to do first: open the Tasks.", TestSupport.Text("Index/Guide/Talker/Body/Label"));
        Assert.True(Engine.Find("Index/Guide/Arrow").activeSelf);

        // the pointed button opens its screen, which tells the guide: the next step point is saved
        TestSupport.Click("Index/City/UIPanel/AnchorBottomRight/RNavigations/Task");
        Assert.Equal("Good. Now close the tasks and visit the Smithy: tap it and enter.", TestSupport.Text("Index/Guide/Talker/Body/Label", "Good. Now close the tasks and visit the Smithy: tap it and enter."));
        Assert.Equal(3, GlobalModel.GetUser().step_point);

        TestSupport.Click("Index/City/ModulePanel/Task/background/btnClose");
        string smithy = "Index/City/Home/BuildScalePanel/BuildTransform/Smithy";
        TestSupport.Click(smithy);
        TestSupport.Click(smithy + "/BuildMenuPopup(Clone)/CircleList/menu1");
        TestSupport.Frames(() => Engine.Find("Index/Guide") == null);
        Assert.Null(Engine.Find("Index/Guide"));
        Assert.Equal(4, GlobalModel.GetUser().step_point);
        Assert.False(GlobalModel.GetInstance().isInGuide);
    }
}
