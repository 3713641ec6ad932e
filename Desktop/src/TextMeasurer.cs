/*
 * Holds a font's metrics and a glyph map keyed by character, and measures strings with them.
 * MeasureWrapped is the core: it walks the text after newline normalization, sums glyph advances
 * plus kerning per line, optionally wraps at a width, and reports the top-left offset and the size
 * of the inked area. MeasureBounds, MeasureText and MeasureWithWidth are thin wrappers over it,
 * passing -1 for no wrapping. The glyph map must be set before measuring, and the kerning map as
 * soon as a line holds two glyphs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class TextMeasurer : IEnumerable<Token>
{
    private int mAscent;
    private int mDescent;
    private int mLineHeight;
    private bool mBold;
    private IDictionary<char, Token> mGlyphs;
    private string mFamilyName;
    private string mStyleName;
    private int mPointSize;
    private int mWeight;
    private bool mItalic;
    private IDictionary<KerningKey, int> mKerningPairs;
    private int mSpaceWidth;
    private int mTabWidth;
    private bool mWrapEnabled;
    private BoundsRect mAlignment;
    private GlyphSource[] mSegments;
    private int mLineCount;
    private bool mVisible;
    private Extent mMinSize;
    private int mLeading;
    private int mMaxWidth;
    private Extent mMaxSize;
    private bool mReady;

    public int GetAscent()
    {
        return mAscent;
    }

    public void SetAscent(int value)
    {
        mAscent = value;
    }

    public int GetDescent()
    {
        return mDescent;
    }

    public void SetDescent(int value)
    {
        mDescent = value;
    }

    public int GetLineHeight()
    {
        return mLineHeight;
    }

    public void SetLineHeight(int value)
    {
        mLineHeight = value;
    }

    public bool GetBold()
    {
        return mBold;
    }

    public void SetBold(bool value)
    {
        mBold = value;
    }

    public IDictionary<char, Token> GetGlyphs()
    {
        return mGlyphs;
    }

    public void SetGlyphs(IDictionary<char, Token> value)
    {
        mGlyphs = value;
    }

    public string GetFamilyName()
    {
        return mFamilyName;
    }

    public void SetFamilyName(string value)
    {
        mFamilyName = value;
    }

    public string GetStyleName()
    {
        return mStyleName;
    }

    public void SetStyleName(string value)
    {
        mStyleName = value;
    }

    public int GetPointSize()
    {
        return mPointSize;
    }

    public void SetPointSize(int value)
    {
        mPointSize = value;
    }

    public int GetWeight()
    {
        return mWeight;
    }

    public void SetWeight(int value)
    {
        mWeight = value;
    }

    public bool GetItalic()
    {
        return mItalic;
    }

    public void SetItalic(bool value)
    {
        mItalic = value;
    }

    public IDictionary<KerningKey, int> GetKerningPairs()
    {
        return mKerningPairs;
    }

    public void SetKerningPairs(IDictionary<KerningKey, int> value)
    {
        mKerningPairs = value;
    }

    public int GetSpaceWidth()
    {
        return mSpaceWidth;
    }

    public void SetSpaceWidth(int value)
    {
        mSpaceWidth = value;
    }

    public int GetTabWidth()
    {
        return mTabWidth;
    }

    public void SetTabWidth(int value)
    {
        mTabWidth = value;
    }

    public bool GetWrapEnabled()
    {
        return mWrapEnabled;
    }

    public void SetWrapEnabled(bool value)
    {
        mWrapEnabled = value;
    }

    public BoundsRect GetAlignment()
    {
        return mAlignment;
    }

    public void SetAlignment(BoundsRect value)
    {
        mAlignment = value;
    }

    public GlyphSource[] GetSegments()
    {
        return mSegments;
    }

    public void SetSegments(GlyphSource[] value)
    {
        mSegments = value;
    }

    public int GetLineCount()
    {
        return mLineCount;
    }

    public void SetLineCount(int value)
    {
        mLineCount = value;
    }

    public bool GetVisible()
    {
        return mVisible;
    }

    public void SetVisible(bool value)
    {
        mVisible = value;
    }

    public Extent GetMinSize()
    {
        return mMinSize;
    }

    public void SetMinSize(Extent value)
    {
        mMinSize = value;
    }

    public int GetLeading()
    {
        return mLeading;
    }

    public void SetLeading(int value)
    {
        mLeading = value;
    }

    public int GetMaxWidth()
    {
        return mMaxWidth;
    }

    public void SetMaxWidth(int value)
    {
        mMaxWidth = value;
    }

    public Extent GetMaxSize()
    {
        return mMaxSize;
    }

    public void SetMaxSize(Extent value)
    {
        mMaxSize = value;
    }

    /// <summary>
    /// Looks up through the glyph map's own indexer; missing characters aren't handled here.
    /// </summary>
    public Token this[char character]
    {
        get
        {
            return GetGlyphs()[character];
        }
    }

    public bool IsReady()
    {
        return mReady;
    }

    public void SetReady(bool value)
    {
        mReady = value;
    }

    /// <summary>
    /// Yields only the glyph tokens, in the glyph map's enumeration order.
    /// </summary>
    public IEnumerator<Token> GetEnumerator()
    {
        foreach (var pair in GetGlyphs())
        {
            yield return pair.Value;
        }
    }

    /// <summary>
    /// Pairs are looked up with 0 as the key's third field; an absent pair means no adjustment.
    /// </summary>
    public int GetKerning(char first, char second)
    {
        var key = new KerningKey(first, second, 0);
        int amount;
        if (!GetKerningPairs().TryGetValue(key, out amount))
            return 0;
        return amount;
    }

    public void MeasureBounds(string text, out Extent offset, out Extent size)
    {
        MeasureWrapped(text, -1d, out offset, out size);
    }

    /// <summary>
    /// A maxWidth of -1 disables wrapping. Example with no wrap: glyph a of length 5, b of length 6
    /// and kerning (a,b) of -1 make "ab" 5 + 6 - 1 = 10 wide.
    /// </summary>
    public void MeasureWrapped(string text, double maxWidth, out Extent offset, out Extent size)
    {
        offset = new Extent(int.MaxValue, int.MaxValue);
        size = new Extent(0, 0);
        char? previous = null;

        string normalized = NormalizeNewlines(text);
        int lineWidth = 0;
        // Every line starts at the space-width height, so only its glyphs can make a line taller
        // than that.
        int lineHeight = GetSpaceWidth();
        int widestLine = 0;
        int totalHeight = 0;
        var lineHeights = new List<int>();

        // Characters other than '\n' that have no glyph add neither width nor height.
        foreach (char character in normalized)
        {
            Token glyph;
            if (character == '\n')
            {
                lineHeights.Add(lineHeight);
                widestLine = Math.Max(widestLine, lineWidth);
                lineWidth = 0;
                lineHeight = GetSpaceWidth();
                previous = null;
            }
            else if (GetGlyphs().TryGetValue(character, out glyph))
            {
                glyph = this[character];
                int advance = glyph.GetLength() + (previous.HasValue ? GetKerning(previous.Value, character) : 0);

                // The check runs before the glyph is added, so the glyph that would reach or pass
                // maxWidth opens the next line; clearing previous stops kerning for the next pair.
                if (maxWidth != -1d && lineWidth + advance >= maxWidth)
                {
                    lineHeights.Add(lineHeight);
                    widestLine = Math.Max(widestLine, lineWidth);
                    lineWidth = 0;
                    lineHeight = GetSpaceWidth();
                    previous = null;
                }

                // The horizontal offset is the smallest scope x among glyphs that start a line,
                // while the vertical offset comes from first-line glyphs only.
                if (!previous.HasValue)
                    offset.czy = Math.Min(offset.czy, glyph.GetScope().czy);
                if (lineHeights.Count == 0)
                    offset.czz = Math.Min(offset.czz, glyph.GetScope().czz);

                lineWidth += advance;
                // A glyph's height is its span height plus its vertical scope offset.
                lineHeight = Math.Max(lineHeight, glyph.GetSpan().Height + glyph.GetScope().czz);
                previous = character;
            }
        }

        // Because lineHeight starts at the space width, the last line is counted even when empty
        // unless the space width is 0.
        if (lineHeight != 0)
            lineHeights.Add(lineHeight);

        // Every line but the last is then counted at the space width; with space width 10 and a
        // last line of 14, three lines total 10 + 10 + 14 = 34.
        for (int i = 0; i < lineHeights.Count - 1; i++)
            lineHeights[i] = GetSpaceWidth();

        foreach (int height in lineHeights)
            totalHeight += height;

        // Width uses the widest line, the last one included.
        size = new Extent(Math.Max(lineWidth, widestLine), totalHeight);
        // Offsets still at int.MaxValue are clamped to the size; for empty text with space width
        // 10, size (0,10) and offset (0,10) give final size (0,0).
        offset = new Extent(Math.Min(offset.czy, size.czy), Math.Min(offset.czz, size.czz));
        size = new Extent(size.czy - offset.czy, size.czz - offset.czz);
    }

    public Extent MeasureText(string text)
    {
        return MeasureWithWidth(text, -1d);
    }

    public Extent MeasureWithWidth(string text, double maxWidth)
    {
        Extent offset, size;
        MeasureWrapped(text, maxWidth, out offset, out size);
        // Adds the offset back, giving the far right and bottom edge rather than the inked size.
        return new Extent(size.czy + offset.czy, size.czz + offset.czz);
    }

    public string NormalizeNewlines(string text)
    {
        // After the resolved replacement, any remaining '\r' becomes '\n', so the loop only breaks
        // lines on '\n'.
        return text.Replace(StringResolver.GetString(1490418005), StringResolver.GetString(1490418028)).Replace('\r', '\n');
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
