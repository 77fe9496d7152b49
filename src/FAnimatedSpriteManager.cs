using System;
using System.Collections.Generic;
using System.Linq;

public class FAnimatedSpriteManager
{

    // The dictionary of sprite sheets.
    private Dictionary<string, FAnimatedSprite> spriteLibrary = new Dictionary<string, FAnimatedSprite>();

    // Parses FAtlasManager for sprite sheets and builds a dictionary of them.
    public FAnimatedSpriteManager ()
    {

        // First, we need a list of all sprites with the highest index numbers.
        FAtlasManager fam = Futile.atlasManager;

        foreach (FAtlas atlas in fam.Atlases) {
            foreach (FAtlasElement item in atlas.elements) {
                // Check to make sure that it's one of our sprite sheet members.
                string spriteName = item.name;
                string animName = string.Empty;
                int index = 0;

                // We need at least one "/" or ":" to work with sprite sheets,
                // i.e. "Spritename/Animname_00" or "Spritename:Animname.00"
                if (item.name.Contains ("/") == false && item.name.Contains (":") == false) {
                    // This is a normal sprite. It has no children.
                    continue;
                }

                // "Spritename/Animname_00" splits into Spritename, Animname and "00", giving index
                // 0. A name with fewer than three parts or a non-numeric third part, such as an
                // image loaded from a folder, is a normal sprite too.
                string[] names = item.name.Split (new char[] {
                    '/',
                    ':',
                    '.',
                    '_'
                });
                if (names.Length < 3 || int.TryParse (names [2], out index) == false) {
                    continue;
                }
                spriteName = names [0];
                animName = names [1];

                FAnimatedSprite sprite = null;
                // On a miss, TryGetValue leaves sprite null, so the first frame of a name creates
                // its entry.
                spriteLibrary.TryGetValue (spriteName, out sprite);

                if (sprite == null) {
                    sprite = new FAnimatedSprite ();
                    spriteLibrary.Add (spriteName, sprite);
                }

                FAnimation animation = null;
                sprite.animations.TryGetValue (animName, out animation);

                if (animation == null) {
                    animation = new FAnimation ();
                    sprite.animations.Add (animName, animation);
                }

                // Frames are added in atlas order, which may not match index order, and they can
                // come from several atlases.
                animation.frames.Add (new FFrame (index, item));
            }
        }

        string Debuglog = string.Empty;
        FFrame.FFrameComparer comparer = new FFrame.FFrameComparer ();
        // Re-order the sprites so they're guaranteed in order from 0 to n.
        foreach (KeyValuePair<string, FAnimatedSprite> s in spriteLibrary) {
            Debuglog += s.Key + "\n";
            foreach (KeyValuePair<string, FAnimation> anim in s.Value.animations) {
                // Sorting runs only after every atlas is read, because one animation's frames can
                // be spread across atlases.
                anim.Value.frames.Sort (comparer);
            }
        }

        ConsoleLog.Log (Debuglog);
    }

    private static FAnimatedSpriteManager instance = null;

    // Accesses the SpriteLibrary of animations.
    public Dictionary<string, FAnimatedSprite> SpriteLibrary
    {
        get
        {
            return spriteLibrary;
        }
    }

    public static FAnimatedSpriteManager Get ()
    {

        // The library is built on the first call. It holds only atlases loaded by then.
        if (instance == null) {
            instance = new FAnimatedSpriteManager ();
        }

        return instance;
    }

}
