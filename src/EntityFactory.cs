/*
 * Static helpers that build GameObjects with their Futile-backed components and attach them to a
 * parent GameObject or sprite container. Each method creates the object and sets the component's
 * fields. For buttons, effects and particles it also starts them or wires their callbacks before
 * returning the object.
 */
using System;
using UnityEngine;

class EntityFactory
{
    /// <summary>
    /// Evaluated once, when the type initializes, so Main.Instance must exist by then, and later
    /// SpriteScale changes are not reflected.
    /// </summary>
    public static Vector2 offset = new Vector2(32f * Main.Instance.SpriteScale, 32f * Main.Instance.SpriteScale);

    public static GameObject CreatePage(GameObject parent, string pagetype)
    {
        GameObject e = parent.CreateChild(pagetype);
        // The component is added by type name, so pagetype must name a component class as well as
        // the child object.
        e.AddComponent(pagetype);
        return e;
    }

    public static GameObject CreatePopup(GameObject parent, string popuptype)
    {
        GameObject e = parent.CreateChild(popuptype);
        e.AddComponent(popuptype);
        return e;
    }

    public static GameObject CreateFX(FContainer parent, Vector2 pos, float angle, string spriteid, string anim, bool destroyonendanim = false)
    {
        GameObject g = new GameObject();
        FAnimatedSpriteComponent e = g.AddComponent<FAnimatedSpriteComponent>();
        g.name = spriteid;
        g.transform.position = pos;
        e.Parent = parent;
        e.spriteID = spriteid;
        e.angle = angle;
        e.animnames = new string[] { anim };
        // With the flag set, the first animation plays once and the GameObject is destroyed when
        // it ends; otherwise the animation loops.
        if (destroyonendanim)
        {
            e.PlayAnim(0, false, () => { UnityEngine.Object.Destroy(g); });
        }
        else
        {
            e.PlayAnim(0, true);
        }
        return g;
    }

    public static GameObject CreateInvisibleObject(FContainer parent, Vector2 pos)
    {
        GameObject g = new GameObject("InvisibleObject");
        InvisibleSpriteComponent e = g.AddComponent<InvisibleSpriteComponent>();
        g.transform.position = pos;
        e.Parent = parent;
        return g;
    }

    public static GameObject CreateParticles(FContainer parent, string particles, Vector2 pos)
    {
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FX/" + particles)) as GameObject;
        OnDestroyComponent odc = g.AddComponent<OnDestroyComponent>();

        FUnityParticleSystemNode part = new FUnityParticleSystemNode(g, false);
        // The GameObject and the node both sit at pos plus offset. For example, pos (100, 50) with
        // SpriteScale 1 gives (132, 82). The z of -100 applies to the GameObject only.
        g.transform.position = new Vector3(pos.x + offset.x, pos.y + offset.y, -100f);
        part.SetPosition(pos.x + offset.x, pos.y + offset.y);
        parent.AddChild(part);
        // Destroying the GameObject removes its node from the container, so no node outlives its
        // particle system.
        odc.OnDestroyEvent += () => { parent.RemoveChild(part); };
        g.particleSystem.Play(true);
        return g;
    }

    public static GameObject CreateSpriteContainerGameObject(GameObject parent, string childname, Vector3 pos = default(Vector3))
    {
        GameObject g = null;
        // A null parent makes a root-level object.
        if (parent == null)
        {
            g = new GameObject(childname);
        }
        else
        {
            g = parent.CreateChild(childname);
        }
        g.AddComponent<FSpriteContainerComponent>();
        g.transform.position = pos;
        return g;
    }

    public static GameObject CreateSpriteGameObject(GameObject parent, string spriteid, Vector2 pos)
    {
        GameObject g = parent.CreateChild(spriteid);
        g.transform.position = pos;
        FSpriteComponent s = g.AddComponent<FSpriteComponent>();
        s.spriteID = spriteid;
        s.ChangeSprite(spriteid);
        return g;
    }

    public static GameObject CreateButtonGameObject(GameObject parent, Vector2 pos, Action ontouch, string txt = "", string btnnormal = "btnNormal.png", string btnclicked = "btnNormal.png", string fontName = "LuckiestGuy", Color color = default(Color), Color fontcolor = default(Color), int fontSize = 32, bool sliced = false, float width = 250, float height = 100)
    {
        GameObject g = parent.CreateChild("btn" + txt);
        g.transform.position = pos;
        StdButtonComponent c = g.AddComponent<StdButtonComponent>();
        // Every field is assigned before Create runs, and Btn is used only after it. A colour that
        // is not passed stays default(Color), which is all zero: transparent black.
        c.width = width;
        c.height = height;
        c.text = txt;
        c.btnnormal = btnnormal;
        c.btnclicked = btnclicked;
        c.fontName = fontName;
        c.color = color;
        c.fontColor = fontcolor;
        c.fontSize = fontSize;
        c.sliced = sliced;
        c.Create();
        // The action runs on release, not on press.
        c.Btn.SignalRelease += (FButton) => { ontouch(); };
        return g;
    }

    public static GameObject CreatePrefab(FContainer parentcontainer, string prefabname, Vector2 pos)
    {
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + prefabname), pos, Quaternion.identity) as GameObject;
        // The prefab is instantiated at pos, and its sprite container is added to parentcontainer.
        parentcontainer.AddChild(g.GetSpriteContainer());
        return g;
    }
}
