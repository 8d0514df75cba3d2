/*
 * Turns a string into a Unity mesh of textured quads drawn with a bitmap font, using one submesh
 * and one material per font bitmap page. The Text setter, Awake and an editor gizmo pass that sees
 * changed settings all lead to BuildMesh. BuildMesh first walks the string to resolve glyphs,
 * kerning, inline colour tags and word wrap. A second pass places each glyph and measures every
 * line. A third pass shifts glyphs by an alignment offset inside a text area centred on the
 * object's origin and groups the quads by bitmap. The m_build* fields record the settings of the
 * last build so the editor can spot edits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BMTextMesh : Base
{
	public enum HorizontalAlignment
    {
		Left,
        Center,
        Right,
    }
	
	public enum VerticalAlignment
    {
		Top,
        Center,
        Bottom,
    }
	
	/// <summary>
	/// Internal bit form of the two public alignment enums; for each defined enum value BuildMesh
	/// sets one horizontal and one vertical bit and then tests them with masks.
	/// </summary>
	[Flags]
    private enum AlignmentFlag
    {
		HorizontalLeft      = 1 << 0,
        HorizontalCenter    = 1 << 1,
        HorizontalRight     = 1 << 2,
		VerticalTop         = 1 << 3,
        VerticalCenter      = 1 << 4,
        VerticalBottom      = 1 << 5,
    }
	
	/// <summary>
	/// Per-character record shared by the layout passes. The first pass fills glyph, colour, char,
	/// kerning and the running line width at that character; the second writes m_x and m_y. A null
	/// m_glyph marks an explicit line break, while a wrapped space keeps its glyph but has
	/// m_charCode set to '\n'.
	/// </summary>
	private class GlyphBuildData
    {
		public BMFont.Glyph m_glyph;
		public Color m_color;
		public Char m_charCode;
		public int m_x;
		public int m_y;
		public int m_kernPairAdjustAmount;
		public int m_lineWidth;
    }
	
	public BMFont m_bmFont = null;
	public string m_text = String.Empty;
	public Color m_color = Color.white;
	public int m_glyphSpacing = 0;
    /// <summary>
    /// Text area size in font units, centred on the object; a width of 0 turns word wrapping off,
    /// and the alignment offsets are computed from both values.
    /// </summary>
    public int m_textAreaWidth = 0;
    public int m_textAreaHeight = 0;
	public bool m_wordWrap = true;
    public HorizontalAlignment m_horizontalAlignment = HorizontalAlignment.Left;
    public VerticalAlignment m_verticalAlignment = VerticalAlignment.Top;
	/// <summary>
	/// In play mode Awake treats a text starting with "STR" as a key and replaces it with the
	/// string from TextManager.
	/// </summary>
	public bool m_attemptToLocalize = true;
	private Mesh m_mesh = null;
	private MeshRenderer m_meshRenderer = null;
	/// <summary>
	/// The text actually laid out; SetDisplayText compares new text against it to skip rebuilds.
	/// </summary>
	private string m_displayText = String.Empty;
	/// <summary>
	/// Snapshot of the settings used by the last BuildMesh; OnDrawGizmos compares it with the live
	/// fields, and a "}}" tag restores m_buildColor.
	/// </summary>
	private BMFont m_buildBmFont = null;
	private Color m_buildColor;
	private string m_buildText = null;
	private int m_buildGlyphSpacing;
	private int m_buildTextAreaWidth;
	private int m_buildTextAreaHeight;
	private HorizontalAlignment m_buildHorizontalAlignment;
	private VerticalAlignment m_buildVerticalAlignment;
	private bool m_buildWordWrap = false;

	/// <summary>
	/// Creates this component's own mesh and assigns it to the MeshFilter, then passes the
	/// serialized text through the Text setter so a mesh exists from the start; empty text builds
	/// nothing here.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		
		if(m_mesh == null)
		{
			m_mesh = new Mesh();
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			filter.mesh = m_mesh;
		}
		
		if(m_meshRenderer == null)
		{
			m_meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}
		
		if(m_text.Length > 0)
		{
			if(Application.isPlaying && m_text.StartsWith("STR") && m_attemptToLocalize == true)
			{
				Text = TextManager.Instance.GetText(m_text);
			}
			else
			{
				Text = m_text;
			}
		}
	}
	
	/// <summary>
	/// Detaches and destroys the owned mesh, destroys each material the renderer reports, and nulls
	/// all references.
	/// </summary>
	public override void OnDestroy()
    {
		base.OnDestroy();
		
		if(m_mesh != null)
		{
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			filter.mesh = null;
			
			GameObject.Destroy(m_mesh);
			m_mesh = null;
		}
		
		if(m_meshRenderer != null)
		{
			for(int index = 0; index < m_meshRenderer.materials.Length; index++)
 	 		{
     			GameObject.Destroy(m_meshRenderer.materials[index]);
			}
			
			m_meshRenderer = null;
		}
		
		m_bmFont = null;
		m_text = null;
		m_displayText = null;
		
		m_buildBmFont = null;
		m_buildText = null;
    }
	
	/// <summary>
	/// Outside play mode the setter leaves m_text unchanged and redisplays the current m_text, so
	/// editor edits reach the mesh through the field and OnDrawGizmos instead.
	/// </summary>
	public string Text
	{
        get
		{
            return m_text;
        }
		
		set
		{
			if(Application.isPlaying == true)
			{
            	m_text = value;
			}
		
            SetDisplayText(m_text);
        }
    }
	
	/// <summary>
	/// Rebuilds only when the string differs from the one last shown; changing the font, colour,
	/// spacing, area or alignment fields alone does not rebuild through this path.
	/// </summary>
	private void SetDisplayText(string text)
	{
		if(text == m_displayText)
		{
			return;
		}
		
		m_displayText = text;
		
		BuildMesh();
    }
	
	/// <summary>
	/// Clears the mesh before anything else, so a missing font or empty text leaves nothing drawn.
	/// </summary>
	private void BuildMesh()
	{
		List<GlyphBuildData> glyphBuildDataList = new List<GlyphBuildData>();
		List<int> lineWidthList = new List<int>();
    	// Quads keyed by font bitmap index; each key becomes one submesh drawn with the font
    	// material at that index.
    	Dictionary<int, List<GlyphBuildData>> gylphBuildDataSet = new Dictionary<int, List<GlyphBuildData>>();
		
		// Previous printable character, used with the current one to look up a kerning pair.
		Char charLast = (char)0;
    	int index;
		
		// Current colour, changed by {{(r,g,b[,a]) tags and reset by }}.
		Color color = m_color;
		
		if(m_mesh == null)
		{
			m_mesh = new Mesh();
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			filter.mesh = m_mesh;
		}
		
		if(m_meshRenderer == null)
		{
			m_meshRenderer = gameObject.GetComponent<MeshRenderer>();
		}

		m_mesh.Clear();
		
		if(m_bmFont == null)
		{
			return;
		}
		
		int charSpacing = m_bmFont.CharSpacing;
		
		// Recorded before the empty-text return, so an empty build still counts as up to date for
		// OnDrawGizmos.
		m_buildBmFont = m_bmFont;
		m_buildColor = m_color;
		m_buildText = m_displayText;
		m_buildGlyphSpacing = m_glyphSpacing;
		m_buildTextAreaWidth = m_textAreaWidth;
		m_buildTextAreaHeight = m_textAreaHeight;
		m_buildHorizontalAlignment = m_horizontalAlignment;
		m_buildVerticalAlignment = m_verticalAlignment;
		m_buildWordWrap = m_wordWrap;
		
		int textLength = m_displayText.Length;
		
		if(textLength <= 0)
		{
			return;
		}

		AlignmentFlag alignmentFlags = 0;
		
        switch (m_horizontalAlignment) 
		{
            case HorizontalAlignment.Left:     alignmentFlags |= AlignmentFlag.HorizontalLeft;   break;
            case HorizontalAlignment.Center:   alignmentFlags |= AlignmentFlag.HorizontalCenter; break;
            case HorizontalAlignment.Right:    alignmentFlags |= AlignmentFlag.HorizontalRight;  break;
        }
		
        switch (m_verticalAlignment) 
		{
            case VerticalAlignment.Top:     alignmentFlags |= AlignmentFlag.VerticalTop;    break;
            case VerticalAlignment.Center:  alignmentFlags |= AlignmentFlag.VerticalCenter; break;
            case VerticalAlignment.Bottom:  alignmentFlags |= AlignmentFlag.VerticalBottom; break;
        }
		
		// lastSpaceCharIndex holds the list position of the latest space on the current line, or
		// -1. charIndex counts every entry added to the list, newline entries included, so it
		// stays a valid list index.
		int lastSpaceCharIndex = -1;
		int lineWidth = 0;
		int charIndex = 0;
        for (index = 0; index < textLength; index++)
        {
			Char charCode = m_displayText[index];
			
			if (charCode == '\n') 
			{
				// Explicit newlines are stored with no glyph and the width reached so far, and
				// they reset the wrap state.
				GlyphBuildData glyphBuildData = new GlyphBuildData();
				glyphBuildData.m_charCode = charCode;
				glyphBuildData.m_glyph = null;
				glyphBuildData.m_color = color;
				glyphBuildData.m_kernPairAdjustAmount = 0;
				glyphBuildData.m_lineWidth = lineWidth;
				glyphBuildDataList.Add(glyphBuildData);
				
				lineWidth = 0;
				lastSpaceCharIndex = -1;
				charIndex++;
			}
			else if(charCode == '{' && index < textLength - 1 && m_displayText[index + 1] == '{') 
			{
				int color_open = -1;
				int color_closed = -1;
				
				// Skips the second '{', then reads the text between the next '(' and the following
				// ')' as comma-separated floats in invariant culture. Three parts set RGB and keep
				// alpha, four set RGBA, and fewer change nothing; for example "{{(1,0,0)" gives
				// red with the previous alpha. A part that is not a number makes Convert.ToSingle
				// throw.
				index++;
				
				color_open = m_displayText.IndexOf("(", index);
				if(color_open != -1)
				{
					color_closed = m_displayText.IndexOf(")", color_open);
					if(color_closed != -1)
					{
						string colorString = m_displayText.Substring(color_open + 1, color_closed - color_open - 1);
						string[] split = colorString.Split(new char[] {','});
						if(split.Length >= 4)
						{
							color.r = Convert.ToSingle(split[0], CultureInfo.InvariantCulture);
							color.g = Convert.ToSingle(split[1], CultureInfo.InvariantCulture);
							color.b = Convert.ToSingle(split[2], CultureInfo.InvariantCulture);
							color.a = Convert.ToSingle(split[3], CultureInfo.InvariantCulture);
						}
						else if(split.Length >= 3)
						{
							color.r = Convert.ToSingle(split[0], CultureInfo.InvariantCulture);
							color.g = Convert.ToSingle(split[1], CultureInfo.InvariantCulture);
							color.b = Convert.ToSingle(split[2], CultureInfo.InvariantCulture);
						}
						
						// Resumes after the ')', so the tag itself yields no glyphs, and any
						// characters between "{{" and "(" are skipped as well.
						index = color_closed;
					}
				}
			}
			else if(charCode == '}' && index < textLength - 1 && m_displayText[index + 1] == '}') 
			{
				// No colour stack is kept, so "}}" always returns to the colour captured at build
				// start.
				color = m_buildColor;
				index++;
			}
			else
			{
				// Characters missing from the font are dropped entirely and never become charLast.
				BMFont.Glyph glyph = m_bmFont.GetGlyph(charCode);
				if(glyph == null)
				{
					continue;
				}
				
				int kernPairAdjustAmount = 0;
				
				if(index > 0)
				{
					BMFont.KernPair kernPair = m_bmFont.GetKernPair(charLast, charCode);
					if(kernPair != null)
					{
						kernPairAdjustAmount = kernPair.m_adjustAmount;
						lineWidth += kernPairAdjustAmount;
					}
				}

				charLast = charCode;
				
				// Width counts the full advance plus both the per-text and the per-font spacing.
				lineWidth += glyph.m_advanceWidth + m_glyphSpacing + charSpacing;
				
				// do the word wrapping
    			if(m_wordWrap == true && m_textAreaWidth > 0 && lineWidth > m_textAreaWidth && lastSpaceCharIndex != -1 && charCode != ' ')
				{
        			// Wraps by turning the last space into a break and subtracting the width up to
        			// and including that space, which leaves the width of the word being wrapped.
        			// Example: area 100, "aa bbb", advances of 20 and a space of 10. After "aa "
        			// the width is 50 and the third b reaches 110, so the space becomes '\n' and
        			// the width drops to 60. A single word wider than the area never wraps,
        			// because no space has been recorded.
        			glyphBuildDataList[lastSpaceCharIndex].m_charCode = '\n';
					
					lineWidth -= glyphBuildDataList[lastSpaceCharIndex].m_lineWidth;
					lastSpaceCharIndex = -1;
    			}
				
				// Whitespace is stored too, so the second pass advances over it; it gets no quad.
				GlyphBuildData glyphBuildData = new GlyphBuildData();
				glyphBuildData.m_charCode = charCode;
				glyphBuildData.m_glyph = glyph;
				glyphBuildData.m_color = color;
				glyphBuildData.m_kernPairAdjustAmount = kernPairAdjustAmount;
				glyphBuildData.m_lineWidth = lineWidth;
				glyphBuildDataList.Add(glyphBuildData);
				
    			if(charCode == ' ')
				{
					// charIndex is the position in glyphBuildDataList of this space.
					lastSpaceCharIndex = charIndex;
    			}
				
    			charIndex++;
			}
    	}
		
		// Second pass: recomputes each line's width after wrapping and sets pen positions. y
		// starts at Height - BaseHeight and drops by lineHeight at every break, wrapped spaces
		// included.
		lineWidth = 0;
		
    	int x = 0;
		int y = m_bmFont.Height - m_bmFont.BaseHeight;
    	// Size plus the same Height - BaseHeight gap; for example Size 32, Height 40 and
    	// BaseHeight 30 give a lineHeight of 42.
    	int lineHeight = m_bmFont.Size + (m_bmFont.Height - m_bmFont.BaseHeight);
		
    	foreach(GlyphBuildData glyphBuildData in glyphBuildDataList)
		{
			if(glyphBuildData.m_charCode == '\n') 
			{
				lineWidthList.Add(lineWidth);
				lineWidth = 0;
				x = 0;
				y -= lineHeight;
				
				glyphBuildData.m_x = 0;
				glyphBuildData.m_y = 0;
			}
			else
			{
				// The stored x is the glyph's left edge, the pen plus the left side bearing. The
				// pen then moves to the end of the advance, so each glyph moves it by kerning +
				// advance + spacing.
				x += glyphBuildData.m_kernPairAdjustAmount;
				lineWidth += glyphBuildData.m_kernPairAdjustAmount;
				
				x += glyphBuildData.m_glyph.m_leftSideBearing;
				
				glyphBuildData.m_x = x;
				glyphBuildData.m_y = y;
				
				lineWidth += glyphBuildData.m_glyph.m_advanceWidth + m_glyphSpacing + charSpacing;
				
				x += glyphBuildData.m_glyph.m_advanceWidth - glyphBuildData.m_glyph.m_leftSideBearing + m_glyphSpacing + charSpacing;
			}
		}
		
		// The last line has no trailing break, so its width is added here, and lineWidthList.Count
		// equals the line count.
		lineWidthList.Add(lineWidth);
		
		int line = 0;
		int glyphIndex = 0;
		int alignOffsetX = 0;
		
		if((alignmentFlags & AlignmentFlag.HorizontalRight) != 0)
		{
        	alignOffsetX = -(m_textAreaWidth / 2) + (m_textAreaWidth - lineWidthList[line]);
    	}
		else if((alignmentFlags & AlignmentFlag.HorizontalCenter) != 0)
		{
        	alignOffsetX = -(m_textAreaWidth / 2) + ((m_textAreaWidth - lineWidthList[line]) / 2);
   		}
		else
		{
			alignOffsetX = -(m_textAreaWidth / 2);
		}
		
		int alignOffsetY = 0;
		
		// Top puts the first line at height/2. Example: height 100, lineHeight 20, two lines gives
		// top 50, centre 50 + 20 - 50 = 20, and bottom 50 - (100 - 40) = -10, so the 40-unit block
		// ends at -50.
		if((alignmentFlags & AlignmentFlag.VerticalBottom) != 0)
		{
        	alignOffsetY = (m_textAreaHeight / 2) - (m_textAreaHeight - (lineHeight * lineWidthList.Count));
    	}
		else if((alignmentFlags & AlignmentFlag.VerticalCenter) != 0)
		{
			alignOffsetY = (m_textAreaHeight / 2) + ((lineHeight * lineWidthList.Count) / 2) - (m_textAreaHeight / 2);
   		}
		else
		{
			alignOffsetY = (m_textAreaHeight / 2);
		}
		
    	// Third pass: applies the offsets, recomputing the horizontal one at each break from the
    	// next line's width. Only glyphs with non-zero size are collected, so spaces and wrapped
    	// spaces get no quad; glyphIndex counts the quads.
    	foreach(GlyphBuildData glyphBuildData in glyphBuildDataList)
		{
			if(glyphBuildData.m_charCode == '\n') 
			{
				line++;
				
				if((alignmentFlags & AlignmentFlag.HorizontalRight) != 0)
				{
        			alignOffsetX = -(m_textAreaWidth / 2) + (m_textAreaWidth - lineWidthList[line]);
    			}
				else if((alignmentFlags & AlignmentFlag.HorizontalCenter) != 0)
				{
        			alignOffsetX = -(m_textAreaWidth / 2) + ((m_textAreaWidth - lineWidthList[line]) / 2);
   		 		}
				else
				{
					alignOffsetX = -(m_textAreaWidth / 2);
				}
			}
			else if(glyphBuildData.m_glyph.m_w != 0 && glyphBuildData.m_glyph.m_h != 0)
			{
				glyphBuildData.m_x += alignOffsetX;
				glyphBuildData.m_y += alignOffsetY;
				
				List<GlyphBuildData> glyphBuildDataSubList;
				
				if(gylphBuildDataSet.TryGetValue(glyphBuildData.m_glyph.m_bitmapIndex, out glyphBuildDataSubList) == true)
				{
					glyphBuildDataSubList.Add(glyphBuildData);
				}
				else
				{
					glyphBuildDataSubList = new List<GlyphBuildData>();
					glyphBuildDataSubList.Add(glyphBuildData);
					gylphBuildDataSet.Add(glyphBuildData.m_glyph.m_bitmapIndex, glyphBuildDataSubList);
				}
				
				glyphIndex++;
			}
		}
		
		// Four vertices per quad in arrays shared by all submeshes; vertexIndex runs on across
		// bitmaps, while each triangles array belongs to one submesh.
		Vector3[] vertices = new Vector3[glyphIndex * 4];
		Vector2[] uvs = new Vector2[glyphIndex * 4];
		Color[] colors = new Color[glyphIndex * 4];
		
		List<int[] > trianglesList = new List<int[]>();
		int vertexIndex = 0;
		int trianlgeIndex = 0;
		
		List<Material> materials = new List<Material>();
		
		foreach(KeyValuePair<int, List<GlyphBuildData>> keyValPair in gylphBuildDataSet)
		{
			// materials and trianglesList fill in the same dictionary order, so submesh i is drawn
			// with material i.
			materials.Add(m_bmFont.Materials[keyValPair.Key]);
			
			List<GlyphBuildData> glyphBuildDataSubList = keyValPair.Value;
			
			int[] triangles = new int[glyphBuildDataSubList.Count * 6];
			
			trianlgeIndex = 0;
			trianglesList.Add(triangles);
			
			foreach(GlyphBuildData glyphBuildData in glyphBuildDataSubList)
			{
				// Vertex 0 is top-left at the glyph position, 1 bottom-left, 2 top-right and 3
				// bottom-right; y drops by the glyph height, and the glyph supplies the matching
				// UVs.
				vertices[vertexIndex + 0].x = glyphBuildData.m_x;
				vertices[vertexIndex + 0].y = glyphBuildData.m_y;
				vertices[vertexIndex + 0].z = 0;
				uvs[vertexIndex + 0] = glyphBuildData.m_glyph.m_uv0;

				vertices[vertexIndex + 1].x = glyphBuildData.m_x;
				vertices[vertexIndex + 1].y = (glyphBuildData.m_y - glyphBuildData.m_glyph.m_h);
				vertices[vertexIndex + 1].z = 0;
				uvs[vertexIndex + 1] = glyphBuildData.m_glyph.m_uv1;

				vertices[vertexIndex + 2].x = glyphBuildData.m_x + glyphBuildData.m_glyph.m_w;
				vertices[vertexIndex + 2].y = glyphBuildData.m_y;
				vertices[vertexIndex + 2].z = 0;
				uvs[vertexIndex + 2] = glyphBuildData.m_glyph.m_uv2;

				vertices[vertexIndex + 3].x = glyphBuildData.m_x + glyphBuildData.m_glyph.m_w;
				vertices[vertexIndex + 3].y = (glyphBuildData.m_y - glyphBuildData.m_glyph.m_h);
				vertices[vertexIndex + 3].z = 0;
				uvs[vertexIndex + 3] = glyphBuildData.m_glyph.m_uv3;
				
				colors[vertexIndex + 0] = glyphBuildData.m_color;
				colors[vertexIndex + 1] = glyphBuildData.m_color;
				colors[vertexIndex + 2] = glyphBuildData.m_color;
				colors[vertexIndex + 3] = glyphBuildData.m_color;

				// Triangles (0,1,2) and (2,1,3) cover the quad with the same winding.
				triangles[trianlgeIndex + 0] = vertexIndex + 0;
				triangles[trianlgeIndex + 1] = vertexIndex + 1;
				triangles[trianlgeIndex + 2] = vertexIndex + 2;
				triangles[trianlgeIndex + 3] = vertexIndex + 2;
				triangles[trianlgeIndex + 4] = vertexIndex + 1;
				triangles[trianlgeIndex + 5] = vertexIndex + 3;

				vertexIndex += 4;
				trianlgeIndex += 6;
			}
		}

		m_mesh.vertices = vertices;
		m_mesh.uv = uvs;
		m_mesh.colors = colors;
		// The submesh count is set before SetTriangles, so each submesh index passed is in range.
		m_mesh.subMeshCount = trianglesList.Count;

		for(index = 0; index < trianglesList.Count; index++)
		{
			m_mesh.SetTriangles(trianglesList[index], index);
		}

		m_mesh.RecalculateBounds();
		
		// Previous material instances are destroyed before replacing them. Outside play mode the
		// renderer holds the font's shared materials, and reading them would leak instances.
		if(Application.isPlaying == true)
		{
			for(index = 0; index < m_meshRenderer.materials.Length; index++)
			{
				GameObject.Destroy(m_meshRenderer.materials[index]);
			}
		}

		// Replaces the whole material array with one material per used bitmap, in submesh order.
		m_meshRenderer.materials = materials.ToArray();
		
		// Optional component reapplies render queue order to the new materials, in play mode only,
		// as it reads the renderer's material.
		RenderQueue rq = gameObject.GetComponent<RenderQueue>();
		if(rq != null && Application.isPlaying == true)
		{
			rq.SetMaterialRenderQueueOrder();
		}
    }
	
	void OnDrawGizmos()
	{
		// Draws the text area as a yellow rectangle centred on the object in its local space, the
		// same range that alignment uses.
		if(m_textAreaWidth != 0 || m_textAreaHeight != 0)
		{
			Vector3 topLeft = transform.TransformPoint(new Vector3(-(m_textAreaWidth / 2), (m_textAreaHeight / 2), 0));
			Vector3 topRight = transform.TransformPoint(new Vector3((m_textAreaWidth / 2), (m_textAreaHeight / 2), 0));
			Vector3 bottomRight = transform.TransformPoint(new Vector3((m_textAreaWidth / 2), -(m_textAreaHeight / 2), 0));
			Vector3 bottomLeft = transform.TransformPoint(new Vector3(-(m_textAreaWidth / 2), -(m_textAreaHeight / 2), 0));
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(topLeft, topRight);
			Gizmos.DrawLine(topRight, bottomRight);
			Gizmos.DrawLine(bottomRight, bottomLeft);
			Gizmos.DrawLine(bottomLeft, topLeft);
		}
		
		if(Application.isPlaying == false)
		{
			// Editor-only rebuild whenever any stored build setting differs from the live one; the
			// inspector edits m_text, which is then displayed.
			if(m_buildBmFont != m_bmFont || m_buildColor != m_color || m_buildText != m_text || m_buildGlyphSpacing != m_glyphSpacing || m_buildTextAreaWidth != m_textAreaWidth || m_buildTextAreaHeight != m_textAreaHeight || m_buildHorizontalAlignment != m_horizontalAlignment || m_buildVerticalAlignment != m_verticalAlignment || m_buildWordWrap != m_wordWrap)
			{
				// Shows m_text directly, bypassing localisation and the equality check in
				// SetDisplayText.
				m_displayText = m_text;
				BuildMesh();
			}
		}
	}
}
