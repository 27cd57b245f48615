/// <summary>
/// 建筑信息实体类
/// </summary>
public class BuildInfoData
{
    public string module;
    public int level;
    public bool isNext;
    public int stength;
};

public class BuildMenuData {
    public string id;
    public string name;
    /// <summary>
    /// Untyped payload; readers must cast it back to the type the entry's creator stored.
    /// </summary>
    public object data;
    public bool hasSign = false;      //气泡标记
    public UIBuild build;        //对应的建筑UI

};
