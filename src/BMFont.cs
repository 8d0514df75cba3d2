/*
 * Holds a bitmap font as serialized lists of page bitmaps, glyphs and kern pairs, filled through
 * the Add methods and read back through character lookups. Clear must run before any Add call,
 * because the lists it creates are the ones the Add methods append to. AddGlyph needs the glyph's
 * bitmap to be added first, since it turns the glyph's pixel rectangle into texture coordinates
 * using that bitmap's size. GetGlyph and GetKernPair build character-keyed dictionaries from the
 * lists on first use and keep them until Clear resets them, so entries added after a lookup are
 * not found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BMFont : ScriptableObject
{
#region Sub Class - Bitmap

	[Serializable]
	public class Bitmap
	{
		public int m_id;
		public string m_name;
		public int m_width;
		public int m_height;

		/// <summary>
		/// -1 sizes and id mark a bitmap whose values have not been set.
		/// </summary>
		public Bitmap()
		{
			m_id = -1;
			m_name = "none";
			m_width = m_height = -1;
		}
	}

#endregion

#region Sub Class - Glyph

	[Serializable]
	public class Glyph
	{
		public int m_charCode;
		public int m_bitmapIndex;
		public int m_x;
		public int m_y;
		public int m_w;
		public int m_h;
		public int m_advanceWidth;
		public int m_leftSideBearing;
		public Vector2 m_uv0;
		public Vector2 m_uv1;
		public Vector2 m_uv2;
		public Vector2 m_uv3;
		
		public Glyph()
		{
			m_charCode = 0;
			m_bitmapIndex = -1;
			m_x = 0;
			m_y = 0;
			m_w = 0;
			m_h = 0;
			m_advanceWidth = 0;
			m_leftSideBearing = 0;
		}
	}

#endregion

#region Sub Class - Kern Pair

	[Serializable]
	public class KernPair
	{
		public int m_leftCharCode;
		public int m_rightCharCode;
		public int m_adjustAmount;
		
		public KernPair()
		{
			m_leftCharCode = -1;
			m_rightCharCode = -1;
			m_adjustAmount = 0;
		}
	}

#endregion

	[SerializeField]
	private List<Bitmap> m_bitmaps;
	[SerializeField]
	private List<Glyph> m_glyphs;
	[SerializeField]
	private List<KernPair> m_kernPairs;
	[SerializeField]
	private List<Material> m_materials;

	[SerializeField]
	private string m_name;
	[SerializeField]
	private string m_face;
	[SerializeField]
	private int m_baseHeight;
	[SerializeField]
	private int m_height;
	[SerializeField]
	private int m_size;
	[SerializeField]
	private int m_charSpacing;

	/// <summary>
	/// Lookup caches built from the serialized lists and not serialized themselves; null means the
	/// next lookup rebuilds them.
	/// </summary>
	private Dictionary<char, Glyph> m_glyphDictionary;
    private Dictionary<char, Dictionary<char, KernPair>> m_kernPairDictionary;

	public BMFont()
	{
        m_glyphDictionary = null;
        m_kernPairDictionary = null;
	}

	public void Clear()
	{
        m_glyphDictionary = null;
        m_kernPairDictionary = null;

		// Only the three lists are replaced; materials, name and metrics are left as they were.
		m_bitmaps = new List<Bitmap>();
		m_glyphs = new List<Glyph>();
        m_kernPairs = new List<KernPair>();
	}

	public void AddBitmap(int id, string name, int width, int height)
	{
		Bitmap bitmap = new Bitmap();

		bitmap.m_id = id;
		bitmap.m_name = name;
		bitmap.m_width = width;
		bitmap.m_height = height;
		
		m_bitmaps.Add(bitmap);
	}

	public void AddGlyph(char charCode, int bitmapIndex, int x, int y, int w, int h, int advanceWidth, int leftSideBearing)
	{
		Glyph glyph = new Glyph();

		glyph.m_charCode = charCode;
		glyph.m_bitmapIndex = bitmapIndex;
		glyph.m_x = x;
		glyph.m_y = y;
		glyph.m_w = w;
		glyph.m_h = h;
		glyph.m_advanceWidth = advanceWidth;
		glyph.m_leftSideBearing = leftSideBearing;
		
		// bitmapIndex is a position in m_bitmaps, not a bitmap's m_id. For example, with a 256 by
		// 256 bitmap and x=32, y=64, w=16, h=16, uv0 is (0.125, 0.75) and uv3 is (0.1875, 0.6875).
		// The y values are subtracted from 1, so pixel rows counted downward become v values
		// counted upward.
		float invBitmapWidth = 1f / (float)m_bitmaps[bitmapIndex].m_width;
		float invBitmapHeight = 1f / (float)m_bitmaps[bitmapIndex].m_height;
		
		// The corners are uv0 at (x, y), uv1 at (x, y+h), uv2 at (x+w, y) and uv3 at (x+w, y+h),
		// in pixel terms.
		glyph.m_uv0.x = invBitmapWidth * (float)x;
		glyph.m_uv0.y = 1f - invBitmapHeight * (float)y;
		
		glyph.m_uv1.x = invBitmapWidth * (float)x;
		glyph.m_uv1.y = 1f - invBitmapHeight * (float)(y + h);
		
		glyph.m_uv2.x = invBitmapWidth * (float)(x + w);
		glyph.m_uv2.y = 1f - invBitmapHeight * (float)y;
		
		glyph.m_uv3.x = invBitmapWidth * (float)(x + w);
		glyph.m_uv3.y = 1f - invBitmapHeight * (float)(y + h);

		m_glyphs.Add(glyph);
	}

    public void AddKernPair(char leftCharCode, char rightCharCode, int adjustAmount)
    {
        KernPair kernPair = new KernPair();

        kernPair.m_leftCharCode = leftCharCode;
        kernPair.m_rightCharCode = rightCharCode;
        kernPair.m_adjustAmount = adjustAmount;

        m_kernPairs.Add(kernPair);
    }

	public Glyph GetGlyph(char charCode)
	{
		if (m_glyphDictionary == null)
		{
			m_glyphDictionary = new Dictionary<char, Glyph>();

			foreach (Glyph glyph in m_glyphs)
			{
				// Dictionary.Add throws when two glyphs share a character code, so each code may
				// appear only once in m_glyphs.
				m_glyphDictionary.Add((char)glyph.m_charCode, glyph);
			}
		}
		
		Glyph foundGlyph = null;
		if (m_glyphDictionary.TryGetValue(charCode, out foundGlyph))
		{
			return foundGlyph;
		}
		
		return null;
    }

    public KernPair GetKernPair(char leftCharCode, char rightCharCode)
    {
        if (m_kernPairDictionary == null)
        {
            m_kernPairDictionary = new Dictionary<char, Dictionary<char, KernPair>>();

            foreach (KernPair kernPair in m_kernPairs)
            {
                Dictionary<char, KernPair> kernPairSubDictionary;
                // Pairs are grouped by left character, then keyed by right character inside each
                // group. A repeated left and right pair makes Add throw.
                if (m_kernPairDictionary.TryGetValue((char)kernPair.m_leftCharCode, out kernPairSubDictionary))
                {
                    kernPairSubDictionary.Add((char)kernPair.m_rightCharCode, kernPair);
                }
                else
                {
                    kernPairSubDictionary = new Dictionary<char, KernPair>();
                    kernPairSubDictionary.Add((char)kernPair.m_rightCharCode, kernPair);
                    m_kernPairDictionary.Add((char)kernPair.m_leftCharCode, kernPairSubDictionary);
                }
            }
        }

        Dictionary<char, KernPair> leftCharKernPairs;
        KernPair foundKernPair;
        // Both levels must hold the key; a missing left or right character gives null.
        if (m_kernPairDictionary.TryGetValue(leftCharCode, out leftCharKernPairs) &&
            leftCharKernPairs.TryGetValue(rightCharCode, out foundKernPair))
        {
            return foundKernPair;
        }

        return null;
    }

	public string Name
	{
		get
		{
			return m_name;
		}
		set
		{
			m_name = value;
		}
	}
	
	public string Face
	{
		get
		{
			return m_face;
		}
		set
		{
			m_face = value;
		}
	}
	
	public int BaseHeight
	{
		get
		{
			return m_baseHeight;
		}
		set
		{
			m_baseHeight = value;
		}
	}
	
	public int Height
	{
		get
		{
			return m_height;
		}
		set
		{
			m_height = value;
		}
	}
	
	public int Size
	{
		get
		{
			return m_size;
		}
		set
		{
			m_size = value;
		}
	}
	
	public int CharSpacing
	{
		get
		{
			return m_charSpacing;
		}
		set
		{
			m_charSpacing = value;
		}
	}

	public Material[] Materials
	{
		get
		{
			// ToArray copies the list into a new array on every call, so changing the returned
			// array leaves the font's materials unchanged.
			return m_materials.ToArray();
		}
	}
}
