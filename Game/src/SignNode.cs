/*
 * Tree node holding a parent link, a lazily created child list and a callback supplied at
 * construction; parent and child links are set separately, through the constructor and through
 * AddChild.
 */
using System.Collections.Generic;

public class SignNode
{
    public delegate bool BoolEventHandler();
    protected SignNode mParent;
    protected List<SignNode> mChildList;
    protected bool mVisable;
    protected BoolEventHandler mEventHandler;

    public SignNode(SignNode parent, BoolEventHandler eventHandler)
    {
        mParent = parent;
        mEventHandler = eventHandler;
    }

    public SignNode parent
    {
        get { return mParent; }
    }

    public bool visable
    {
        get { return mVisable; }
    }

    public bool isRoot
    {
        get { return mParent == null; }
    }

    /// <summary>
    /// True until the first AddChild, because the child list is created only then.
    /// </summary>
    public bool isLeaf
    {
        get { return mChildList == null; }
    }

    public void AddChild(SignNode child)
    {
        if (mChildList == null)
        {
            mChildList = new List<SignNode>();
        }
        mChildList.Add(child);
    }
}
