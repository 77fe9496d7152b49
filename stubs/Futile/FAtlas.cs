// Stand-in for the Futile 2D renderer (FAtlasElement, FAtlas, FAtlasManager): plain replacement, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasElement
{
    public string name;
    internal float width;
    internal float height;
}

public class FAtlas
{
    internal readonly string name;
    readonly List<FAtlasElement> _elements = new List<FAtlasElement>();
    readonly Texture _texture;

    internal FAtlas(string name, Texture texture)
    {
        this.name = name;
        _texture = texture;
    }

    public List<FAtlasElement> elements { get { return _elements; } }
    public Texture texture { get { return _texture; } }

    internal FAtlasElement AddElement(string elementName, float width, float height)
    {
        var element = new FAtlasElement { name = elementName, width = width, height = height };
        _elements.Add(element);
        return element;
    }
}

public class FAtlasManager
{
    readonly List<FAtlas> _atlases = new List<FAtlas>();
    readonly Dictionary<string, FAtlasElement> _elementsByName = new Dictionary<string, FAtlasElement>();

    internal FAtlasManager()
    {
        LoadAtlasFromTexture("Futile_White", new Texture2D(16, 16, TextureFormat.RGB24, false));
    }

    public List<FAtlas> Atlases { get { return _atlases; } }

    public FAtlasElement GetElementWithName(string elementName)
    {
        FAtlasElement element;
        if (elementName != null && _elementsByName.TryGetValue(elementName, out element)) return element;
        throw new Exception("Couldn't find the atlas element named '" + elementName + "'");
    }

    public FAtlas GetAtlasWithName(string name)
    {
        foreach (var atlas in _atlases)
        {
            if (atlas.name == name) return atlas;
        }
        return null;
    }

    // Reads Resources/<atlasPath>.txt: one "name width height" a line (the art itself is blank here).
    public void LoadAtlas(string atlasPath)
    {
        if (GetAtlasWithName(atlasPath) != null) return;
        var data = Resources.Load<TextAsset>(atlasPath + Futile.resourceSuffix) ?? Resources.Load<TextAsset>(atlasPath);
        if (data == null) throw new Exception("Couldn't load the atlas data from '" + atlasPath + "'");

        var texture = Resources.Load(atlasPath + Futile.resourceSuffix) as Texture2D ?? new Texture2D(16, 16, TextureFormat.RGB24, false);
        var atlas = new FAtlas(atlasPath, texture);
        // Plain lines of name, width and height are parsed here, where Futile parses the
        // TexturePacker JSON data of the atlas.
        foreach (var rawLine in data.text.Split('\n'))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3) throw new Exception("Bad line in atlas '" + atlasPath + "': " + line);
            string elementName = string.Join(" ", parts, 0, parts.Length - 2);
            float width = float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture);
            float height = float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture);
            if (Futile.shouldRemoveAtlasElementFileExtensions)
            {
                int dot = elementName.LastIndexOf('.');
                if (dot > 0 && dot > elementName.LastIndexOf('/')) elementName = elementName.Substring(0, dot);
            }
            _elementsByName[elementName] = atlas.AddElement(elementName, width, height);
        }
        _atlases.Add(atlas);
    }

    // Makes a one-element atlas from Resources/<imagePath>.png, sized as the image.
    public void LoadImage(string imagePath)
    {
        if (GetAtlasWithName(imagePath) != null) return;
        var texture = Resources.Load(imagePath + Futile.resourceSuffix) as Texture2D ?? Resources.Load(imagePath) as Texture2D;
        if (texture == null) throw new Exception("Couldn't load the image '" + imagePath + "'");
        LoadAtlasFromTexture(imagePath, texture);
    }

    public FAtlas LoadAtlasFromTexture(string name, Texture texture)
    {
        var existing = GetAtlasWithName(name);
        if (existing != null) return existing;
        var texture2D = texture as Texture2D;
        var atlas = new FAtlas(name, texture);
        _elementsByName[name] = atlas.AddElement(name, texture2D != null ? texture2D.width : 0, texture2D != null ? texture2D.height : 0);
        _atlases.Add(atlas);
        return atlas;
    }
}
