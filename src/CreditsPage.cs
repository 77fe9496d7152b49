/*
 * Fills the popup's sprite container with a credits screen: a title, two buttons that open
 * external web pages, a music attribution block and a footer line. Positions scale with
 * SpriteScale and font sizes with FontScale.
 */
using UnityEngine;

public class CreditsPage : PopupComponent
{
    protected GameObject buttons;

    public void Start()
    {
        FContainer s = Popup.GetSpriteContainer();
        FDFontLabel title = new FDFontLabel("LuckiestGuy", Language.Get("Credits"), 40 * Main.Instance.FontScale);
        title.color = Color.black;
        title.SetPosition(0, 250 * Main.Instance.SpriteScale);
        s.AddChild(title);

        // CreateButtonGameObject wires the callback to the button's release signal, so the page
        // opens when a touch is released on the button.
        var a = EntityFactory.CreateButtonGameObject(Popup, new Vector2(-150 * Main.Instance.SpriteScale, 100 * Main.Instance.SpriteScale), OnBtnLordeNex, "LordeNex", "slicebtngrey.png", "slicebtngrey.png", "LuckiestGuy", Color.white, Color.black, 24, true, 250, 100);
        StdButtonComponent sa = a.GetComponent<StdButtonComponent>();
        sa.Btn.label.color = Color.black;

        // This button has no label text; its face is a logo sprite added as a child of the button.
        var b = EntityFactory.CreateButtonGameObject(Popup, new Vector2(150 * Main.Instance.SpriteScale, 100 * Main.Instance.SpriteScale), OnBtnTelleza, string.Empty, "slicebtngrey.png", "slicebtngrey.png", "LuckiestGuy", Color.white, ColorTools.ColorFromHexa(0xd83c26), 24, true, 250, 100);
        StdButtonComponent sb = b.GetComponent<StdButtonComponent>();
        sb.Btn.AddChild(new FSprite("dijikologo.png"));

        var sound = "Music<br/><br/>\"Run Amok\" Kevin MacLeod (incompetech.com)<br/><br/>Licensed under Creative Commons: By Attribution 3.0<br/>http://creativecommons.org/licenses/by/3.0/";
        // A style tag around the block makes all of it black. The <br/> tags break lines, and the
        // text wraps at 700 scaled units, centred.
        FPseudoHtmlText p = new FPseudoHtmlText("LuckiestGuy", 20 * Main.Instance.FontScale, "<style text-color='#000000'>" + sound + "</style>", new FTextParams(), 700 * Main.Instance.SpriteScale, PseudoHtmlTextAlign.Center, 0, null);
        p.x = 0;
        p.y = -50 * Main.Instance.SpriteScale;
        s.AddChild(p);

        var cr = new FDFontLabel("LuckiestGuy", "©2014 LordeNex + Telleza", 20 * Main.Instance.FontScale);
        cr.color = Color.black;
        cr.SetPosition(0, -250 * Main.Instance.SpriteScale);
        s.AddChild(cr);
    }

    private void OnBtnLordeNex()
    {
        Application.OpenURL("http://www.lordenex.com/");
    }

    private void OnBtnTelleza()
    {
        Application.OpenURL("http://www.telleza.com/");
    }

    public void HandleAddedToStage()
    {

    }

    public void HandleRemovedFromStage()
    {

    }
}
