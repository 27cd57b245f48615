/*
 * Replaces each #name# token in the attached UILabel with five blank spaces and places a sprite
 * instance over each gap, showing the sprite named between the hashes. Refresh destroys the
 * sprites from the previous call. It strips colour and link markup from a copy of the text and
 * swaps every token for a five-character placeholder. It then measures character positions with
 * NGUIText, shifts each placeholder's position by the label's pivot, and calls CreateFace. The
 * prefab is static, so all instances share it, and it is loaded on the first Refresh. Refresh runs
 * from Start when refreshOnStart is set, and can also be run from the inspector context menu.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIAddSpriteAtLabel : MonoBehaviour
{
    /// <summary>
    /// Divisor that turns font size into a sprite scale; for example, fontSize 30 gives 30/45*2 ≈
    /// 1.33 before spriteScale is applied.
    /// </summary>
    private const float WIDTH = 45f;
    /// <summary>
    /// Lazily matches the shortest run of non-space characters between two hashes, so "#a##b#"
    /// yields two matches, "#a#" and "#b#".
    /// </summary>
    private const string regex = @"\#\S+?\#";
    /// <summary>
    /// The placeholder has the same length (5) as blank and itself matches regex, so positions
    /// found on it stay valid after it is swapped for spaces.
    /// </summary>
    private const string imgStr = @"#---#";
    private const string blank = "     ";
    /// <summary>
    /// Removes six-hex colour tags, "[url=" openers, "|...]" runs and "[-]" so the measured copy
    /// holds only characters that take space.
    /// </summary>
    private const string clearRegex = @"\[[0-9a-fA-F]{6}\]|\[url=|\|\S+\]|\[-\]";


    public bool refreshOnStart = true;
    public float spriteScale = 0.7f;
    public Vector2 spriteOffset = Vector2.zero;

    private float mScale = 0;
    private string mText;
    private UILabel mLabel;
    private List<GameObject> mSprites;

    /// <summary>
    /// Shared by every instance and loaded once, on the first Refresh that finds it null.
    /// </summary>
    private static GameObject mPrefab;

    private void Start()
    {
        if (refreshOnStart) Refresh();
    }

    [ContextMenu("Execute")]
    public virtual void Refresh()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
        }
        if (mPrefab == null)
        {
            mPrefab = AssetManager.LoadAtControls("LabelSprite");
        }

        // WIDTH is a float, so this is float division.
        mScale = mLabel.fontSize/WIDTH*2;

        //delete previous sprites
        if (mSprites != null)
        {
            // Sprites from the last Refresh are destroyed first, so repeated calls do not stack
            // sprites.
            for (int i = 0; i < mSprites.Count; ++i)
            {
                GameObject.Destroy(mSprites[i]);
            }
            mSprites.Clear();
        }
        else
        {
            mSprites = new List<GameObject>();
        }

        
        // Works on a copy, because the label's own text is rewritten separately below.
        mText = mLabel.text;

        //delete clear string
        mText = Regex.Replace(mText, clearRegex, String.Empty);

        //find #
        MatchCollection mc = Regex.Matches(mText, regex);
        // With no tokens the label text is left as is, but the old sprites have already been
        // destroyed.
        if (mc.Count <= 0) return;

        //replace
        mText = Regex.Replace(mText, regex, imgStr);
        //Find original blank for new string
        MatchCollection gmc = Regex.Matches(mText, regex);

        

        //create bank strings
        mLabel.text = Regex.Replace(mLabel.text, regex, blank);

        // Loads this label's font settings into NGUIText so the following position query measures
        // with them.
        mLabel.UpdateNGUIText();
        // Placeholders become spaces of equal length, so the indices in gmc still point at the
        // gaps.
        mText = Regex.Replace(mText, regex, blank);

        BetterList<Vector3> list = new BetterList<Vector3>();
        // Positions are read two entries per character, hence the Index * 2 lookups below.
        NGUIText.PrintExactCharacterPositions(mText, list, new BetterList<int>());

        float x, cy, y, py;

        float offsetX = mLabel.fontSize * 0.75f;

        // imgStr has odd length 5, so actor is 0; a token at index 3 then reads v1 = list[6] and
        // v2 = list[11].
        int actor = imgStr.Length%2 != 0 ? 0 : 1;
        for (int i = 0; i < gmc.Count; i++)
        {
            Vector3 v1 = list[gmc[i].Index * 2];
            Vector3 v2 = list[gmc[i].Index * 2 + imgStr.Length - actor];
            // Moves the sprite right from the gap's start by three quarters of the font size;
            // fontSize 32 gives 24.
            x = v1.x + offsetX;
            // The vertical centre is taken midway between the two sampled positions.
            py = y = cy = (v1.y + v2.y)/2;
            // Shifts positions by the label's size according to its pivot; for example, Center
            // with width 200, height 40, x 50 and y -10 gives x -50 and py 10.
            switch (mLabel.pivot)
            {
                case UIWidget.Pivot.Center:
                    x = x - mLabel.width/2;
                    py = y + mLabel.height/2;
                    break;
                case UIWidget.Pivot.Left:
                    x = x;
                    py = y + mLabel.height / 2;
                    break;
                case UIWidget.Pivot.Right:
                    x = x - mLabel.width;
                    py = y + mLabel.height / 2;
                    break;
                case UIWidget.Pivot.Top:
                    x = x - mLabel.width / 2;
                    py = y;
                    break;
                case UIWidget.Pivot.Bottom:
                    x = x - mLabel.width / 2;
                    py = y + mLabel.height;
                    break;
                case UIWidget.Pivot.TopLeft:
                    x = x;
                    py = y;
                    break;
                case UIWidget.Pivot.BottomLeft:
                    x = x;
                    py = y + mLabel.height;
                    break;
                case UIWidget.Pivot.TopRight:
                    x = x - mLabel.width;
                    py = y;
                    break;
                case UIWidget.Pivot.BottomRight:
                    x = x - mLabel.width;
                    py = y + mLabel.height;
                    break;

                default: break;
            }
            // mc and gmc are matched by index, and mc keeps the original token text, such as
            // "#smile#".
            CreateFace(x, py, mc[i].Value);
        }
    }

    //create sprite prefab
    private void CreateFace(float x, float y, string id)
    {
        GameObject go = (GameObject)GameObject.Instantiate(mPrefab);
        go.transform.parent = mLabel.transform;
        // With mScale 1.33 and spriteScale 0.7, the sprite scale is about 0.93.
        go.transform.localScale = Vector3.one*mScale*spriteScale;
        go.transform.localPosition = new Vector3(x + spriteOffset.x, y + spriteOffset.y);
        go.transform.localRotation = Quaternion.identity;
        mSprites.Add(go);
        UISprite us = go.GetComponent<UISprite>();
        // Drops the surrounding hashes: "#smile#" becomes "smile".
        us.spriteName = id.Substring(1, id.Length - 2);
        // Uses the label's depth for the sprite.
        us.depth = mLabel.depth;
    }

}
