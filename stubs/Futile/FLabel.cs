// Stand-in for the Futile 2D renderer (FLabel, FDFontLabel, FDynamicFont, FPseudoHtmlText): plain replacement, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public enum FLabelAlignment
{
    Center,
    Left,
    Right
}

public class FTextParams
{
    public FTextParams()
    {
    }
}

public class FLabel : FNode
{
    // Glyphs are not measured: each character counts as this share of the font size in width, each line as one font size in height.
    internal const float CharWidthPerFontSize = 0.6f;

    protected string _text;
    protected float _fontSize;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Color _color = Color.white;
    protected FLabelAlignment _alignment = FLabelAlignment.Center;
    protected Rect _textRect;

    protected FLabel(string fontName, string text, float fontSize)
    {
        _fontSize = fontSize;
        _text = text ?? "";
        UpdateTextRect();
    }

    public string text { get { return _text; } set { _text = value ?? ""; UpdateTextRect(); } }
    public Color color { get { return _color; } set { _color = value; } }
    public float anchorX { get { return _anchorX; } set { _anchorX = value; UpdateTextRect(); } }
    public float anchorY { get { return _anchorY; } set { _anchorY = value; UpdateTextRect(); } }
    public Rect textRect { get { return _textRect; } }

    // Left, center or right alignment puts the label's x at the left edge, middle or right edge of the text.
    public FLabelAlignment alignment
    {
        get { return _alignment; }
        set
        {
            _alignment = value;
            _anchorX = value == FLabelAlignment.Left ? 0f : value == FLabelAlignment.Right ? 1f : 0.5f;
            UpdateTextRect();
        }
    }

    void UpdateTextRect()
    {
        string[] lines = _text.Split('\n');
        int longest = 0;
        foreach (var line in lines) longest = Math.Max(longest, line.Length);
        float w = longest * _fontSize * CharWidthPerFontSize;
        float h = lines.Length * _fontSize;
        _textRect = new Rect(-_anchorX * w, -_anchorY * h, w, h);
    }
}

public class FDFontLabel : FLabel
{
    public FDFontLabel(string fontName, string text, float fontSize) : base(fontName, text, fontSize)
    {
    }
}

// Text is not drawn, so there is no font to load.
public static class FDynamicFont
{
    public static void LoadDynamicFont(string fontName)
    {
    }
}

public enum PseudoHtmlTextAlign
{
    Left,
    Center,
    Centered
}

// Text with simple markup: tags are dropped, <br/> breaks the line; each line is an FLabel child, the first line's top at y = height / 2.
public class FPseudoHtmlText : FContainer
{
    protected string _fontName;
    protected float _fontSize;
    protected float _maxWidth;
    protected float _lineOffset;
    protected PseudoHtmlTextAlign _textAlign;
    protected float _height;

    public FPseudoHtmlText(string fontName, float fontSize, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign textAlign)
        : this(fontName, fontSize, text, textParams, maxWidth, textAlign, 0f, null)
    {
    }

    public FPseudoHtmlText(string fontName, float fontSize, string text, FTextParams textParams, float maxWidth, PseudoHtmlTextAlign textAlign, float lineOffset, object actionsDelegate)
    {
        _fontName = fontName;
        _fontSize = fontSize;
        _maxWidth = maxWidth;
        _textAlign = textAlign;
        _lineOffset = lineOffset;
        SetText(text);
    }

    public float height { get { return _height; } }

    public void SetText(string text)
    {
        string plain = Regex.Replace(text ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
        plain = Regex.Replace(plain, "<[^>]*>", "");

        RemoveAllChildren();
        string[] lines = plain.Split('\n');
        float lineHeight = _fontSize + _lineOffset;
        _height = lines.Length * lineHeight;
        bool alignLeft = _textAlign == PseudoHtmlTextAlign.Left;
        for (int i = 0; i < lines.Length; i++)
        {
            var label = new FDFontLabel(_fontName, lines[i], _fontSize);
            label.anchorX = alignLeft ? 0f : 0.5f;
            label.anchorY = 1f;
            label.x = alignLeft ? -_maxWidth / 2f : 0f;
            label.y = _height / 2f - i * lineHeight;
            AddChild(label);
        }
    }
}
