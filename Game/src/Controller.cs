/*
 * Abstract UI window base that loads assets through AssetManager by module. The overloads without
 * a module argument use this GameObject's name as the module.
 */
using UnityEngine;

//
// 模块控制器
//
public abstract class Controller : Popup
{
    public bool isDrag;               // 是否拖拽，避免拖拽结束后，还会conllider的onclick事件

    protected bool mIsCorss = true;

    public bool isCorss
    {
        get { return mIsCorss; }
    }

    protected virtual void OnDestroy()
    {}

    protected T LoadAtModule<T>(string name, string module) where T : Object
    {
        return AssetManager.LoadAtModule<T>(name, module);
    }

    public T Load<T>(string name) where T : Object
    {
        // The module is the GameObject's name, so renaming the object changes which module the
        // asset is looked up in.
        return LoadAtModule<T>(name, gameObject.name);
    }

    protected GameObject LoadAtModule(string name, string module)
    {
        return LoadAtModule<GameObject>(name, module);
    }

    public GameObject Load(string name)
    {
        return Load<GameObject>(name);
    }
}
