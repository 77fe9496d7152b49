/*
 * Data types for sprite animations: a named animation holds a list of frames, and each frame pairs
 * an index with an atlas element.
 */
using System.Collections.Generic;

public class FAnimatedSprite
{
    public Dictionary<string, FAnimation> animations = new Dictionary<string, FAnimation>();
}

public struct FFrame
{
    public int index;
    public FAtlasElement element;

    public FFrame(int i, FAtlasElement e)
    {
        index = i;
        element = e;
    }

    public class FFrameComparer : IComparer<FFrame>
    {
        /// <summary>
        /// Orders frames by ascending index, so sorting with it puts frames in index order.
        /// </summary>
        public int Compare(FFrame f1, FFrame f2)
        {
            return f1.index - f2.index;
        }
    }
}

public class FAnimation
{
    public string name;
    public List<FFrame> frames;

    public FAnimation()
    {
        frames = new List<FFrame>();
    }
}

/// <summary>
/// An action run when an animation reaches the given frame.
/// </summary>
public class FrameEvent
{
    public int frame;
    public System.Action action;
}
