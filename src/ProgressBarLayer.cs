/*
 * Builds and owns a horizontal strip mesh with a start cap, a stretchable middle and an end cap,
 * and draws it with its own copy of a material. Awake can take the UVs and material from a
 * PackedSprite on the same object and then removes that sprite; after that it creates the mesh and
 * builds it. Setting Width rebuilds the whole mesh, puts the material on the renderer again and
 * asks a RenderQueue component on the object, if there is one, to apply its queue order again.
 * TextureOffset is stored and then pushed to the renderer's material, and any later rebuild
 * applies the stored value again.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ProgressBarLayer : Base {
	
	/// <summary>
	/// Created in Awake and given to the MeshFilter; OnDestroy detaches it and destroys it.
	/// </summary>
	private Mesh m_mesh;
	private MeshRenderer m_meshRenderer;
	
	/// <summary>
	/// The part of the texture in UV space. It defaults to the whole texture and is replaced by the
	/// sprite's default frame when a sprite is found.
	/// </summary>
	private Rect m_uvRect;
	
	public Material m_material;
	/// <summary>
	/// A copy of m_material made once for each layer, so texture offset changes stay on this layer.
	/// </summary>
	private Material m_materialInstance;
	
	public float m_width;
	public float m_height;
	public float m_startCapWidth;
	public float m_endCapWidth;
	/// <summary>
	/// Size of the source image in the same units as m_width and m_height, used to turn those units
	/// into UV distances. It must not be zero.
	/// </summary>
	public float m_bitmapWidth;
	public float m_bitmapHeight;
	
	public Color m_color = Color.white;
	
	public bool m_tileTexture;
	
	private Vector2 m_textureOffset = Vector2.zero;

	public override void Awake()
    {
        base.Awake();
		
		m_uvRect.x = 0.0f;
		m_uvRect.y = 0.0f;
		m_uvRect.width = 1.0f;
		m_uvRect.height = 1.0f;
		// The width set in the inspector is discarded, and the layer starts at the smallest
		// allowed width: with caps of 6 and 6 that is 12.
		m_width = 0;
		
		if(m_width < m_startCapWidth + m_endCapWidth)
		{
			m_width = m_startCapWidth + m_endCapWidth;
		}
		
		PackedSprite l_bitmap = base.gameObject.GetComponent<PackedSprite>();
		if(l_bitmap != null)
		{
			m_uvRect = l_bitmap.DefaultFrame.uvs;
			m_material = l_bitmap.gameObject.renderer.material;
			
			// The sprite is removed after its frame UVs and material have been read.
			Destroy(l_bitmap);
		}
		
		if(m_mesh == null)
		{
			m_mesh = new Mesh();
			
			MeshFilter l_meshFilter = base.gameObject.GetComponent<MeshFilter>();
			l_meshFilter.mesh = m_mesh;
		}
		if(m_meshRenderer == null)
		{
			m_meshRenderer = base.gameObject.GetComponent<MeshRenderer>();
		}
		
		BuildMesh();
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		if(m_mesh != null)
		{
			MeshFilter l_meshFilter = base.gameObject.GetComponent<MeshFilter>();
			l_meshFilter.mesh = null;
			
			Destroy(m_mesh);
			m_mesh = null;
		}
		
		if(m_meshRenderer != null)
		{
			for(int i=0; i < m_meshRenderer.materials.Length; ++i) 
			{
				Destroy(m_meshRenderer.materials[i]); 
			}
			m_meshRenderer = null;
		}
		
		m_material = null;
		m_materialInstance = null;
	}
	
	private void BuildMesh()
	{
		m_mesh.Clear();
		
		// vertices
		// 0-------2---4---6
		// |       |   |   |
		// |       |   |   |
		// 1-------3---5---7
		Vector3[] vertices = new Vector3[8];
		Vector2[] uvs = new Vector2[8];
		Color[] colors = new Color[8];
		// Each quad uses two triangles: the start cap uses vertices 0–3, the middle uses 2–5 and
		// the end cap uses 4–7.
		int[] triangles = new int[] { 0, 1, 2, 
									  2, 1, 3,
									  2, 3, 4,
									  4, 3, 5,
									  4, 5, 6,
									  6, 5, 7
									};
		
		vertices[0].x = 0.0f;
		vertices[0].y = 0.0f;
		vertices[0].z = 0.0f;
		
		vertices[1].x = 0.0f;
		// The mesh hangs down from its origin at the top left, so y runs from 0 to -height.
		vertices[1].y = -m_height;
		vertices[1].z = 0.0f;
	
		vertices[2].x = m_startCapWidth;
		vertices[2].y = 0.0f;
		vertices[2].z = 0.0f;
	
		vertices[3].x = m_startCapWidth;
		vertices[3].y = -m_height;
		vertices[3].z = 0.0f;
		
		// When the width equals the two caps added together, the middle quad has no width.
		vertices[4].x = m_width - m_endCapWidth;
		vertices[4].y = 0.0f;
		vertices[4].z = 0.0f;
	
		vertices[5].x = m_width - m_endCapWidth;
		vertices[5].y = -m_height;
		vertices[5].z = 0.0f;
		
		vertices[6].x = m_width;
		vertices[6].y = 0.0f;
		vertices[6].z = 0.0f;
		
		vertices[7].x = m_width;
		vertices[7].y = -m_height;
		vertices[7].z = 0;
		
		// With tiling, the UVs grow with the mesh size. With a bitmap width of 64 and a mesh width
		// of 200, the right edge reaches 200/64 of the rect width, and the texture repeats only if
		// its wrap mode allows it.
		if(m_tileTexture)
		{
			float uv_u = m_uvRect.x;
			// v starts at the top of the rect and the normalised height is negative, so v gets
			// smaller further down the mesh.
			float uv_v = m_uvRect.y + m_uvRect.height;
			float uv_uv = m_uvRect.x + m_uvRect.width;
			float uv_vv = m_uvRect.y;
			
			float uv_u_normalizedWidth = (uv_uv - uv_u) / m_bitmapWidth;
			float uv_u_normalizedHeight = (uv_vv - uv_v) / m_bitmapHeight;
			uvs[0].x = uv_u;
			uvs[0].y = uv_v;

			uvs[1].x = uv_u;
			uvs[1].y = uv_v + (uv_u_normalizedHeight * m_height);

			uvs[2].x = uv_u + (uv_u_normalizedWidth * m_startCapWidth);
			uvs[2].y = uv_v;

			uvs[3].x = uv_u + (uv_u_normalizedWidth * m_startCapWidth);
			uvs[3].y = uv_v + (uv_u_normalizedHeight * m_height);

			uvs[4].x = uv_u + (uv_u_normalizedWidth * (m_width - m_endCapWidth));
			uvs[4].y = uv_v;

			uvs[5].x = uv_u + (uv_u_normalizedWidth * (m_width - m_endCapWidth));
			uvs[5].y = uv_v + (uv_u_normalizedHeight * m_height);

			uvs[6].x = uv_u + (uv_u_normalizedWidth * m_width);
			uvs[6].y = uv_v;

			uvs[7].x = uv_u + (uv_u_normalizedWidth * m_width);
			uvs[7].y = uv_v + (uv_u_normalizedHeight * m_height);					
		}
		else
		{
			// Without tiling, the cap UVs match the cap sizes in the bitmap, and the middle always
			// maps the part of the bitmap between the caps. That part is stretched to whatever
			// width the middle has.
			float uv_u = m_uvRect.x;
			float uv_v = m_uvRect.y + m_uvRect.height;
			float uv_uv = m_uvRect.x + m_uvRect.width;
			float uv_vv = m_uvRect.y;
			
			float uv_u_normalizedWidth = (uv_uv - uv_u) / m_bitmapWidth;
			float uv_u_normalizedHeight = (uv_vv - uv_v) / m_bitmapHeight;
			uvs[0].x = uv_u;
			uvs[0].y = uv_v;

			uvs[1].x = uv_u;
			uvs[1].y = uv_v + (uv_u_normalizedHeight * m_bitmapHeight);

			uvs[2].x = uv_u + (uv_u_normalizedWidth * m_startCapWidth);
			uvs[2].y = uv_v;

			uvs[3].x = uv_u + (uv_u_normalizedWidth * m_startCapWidth);
			uvs[3].y = uv_v + (uv_u_normalizedHeight * m_bitmapHeight);

			uvs[4].x = uv_u + (uv_u_normalizedWidth * (m_bitmapWidth - m_endCapWidth));
			uvs[4].y = uv_v;

			uvs[5].x = uv_u + (uv_u_normalizedWidth * (m_bitmapWidth - m_endCapWidth));
			uvs[5].y = uv_v + (uv_u_normalizedHeight * m_bitmapHeight);

			uvs[6].x = uv_u + (uv_u_normalizedWidth * m_bitmapWidth);
			uvs[6].y = uv_v;

			uvs[7].x = uv_u + (uv_u_normalizedWidth * m_bitmapWidth);
			uvs[7].y = uv_v + (uv_u_normalizedHeight * m_bitmapHeight);			
		}
		
		colors[0] = m_color;
		colors[1] = m_color;
		colors[2] = m_color;
		colors[3] = m_color;
		colors[4] = m_color;
		colors[5] = m_color;
		colors[6] = m_color;
		colors[7] = m_color;
		
		m_mesh.vertices = vertices;
		m_mesh.uv = uvs;
		m_mesh.colors = colors;
		m_mesh.triangles = triangles;
		m_mesh.RecalculateBounds();
		
		// setup material
		if(m_materialInstance != null)
		{
			// Later builds destroy the renderer's current materials and then put
			// m_materialInstance back on it.
			for(int i=0; i < m_meshRenderer.materials.Length; ++i) 
			{
				Destroy(m_meshRenderer.materials[i]); 
			}
		}
		else
		{
			// The first build clones the inspector or sprite material, so m_material must be set
			// by this point.
			m_materialInstance = (Material)Instantiate(m_material);
		}
		// Putting the stored offset back makes a scroll position survive each rebuild.
		m_materialInstance.mainTextureOffset = m_textureOffset;
		
		// The material is assigned again on every build, so the queue order is applied again just
		// below.
		m_meshRenderer.material = m_materialInstance;
		
		RenderQueue l_renderQueue = base.gameObject.GetComponent<RenderQueue>();
		if(l_renderQueue != null)
		{
			l_renderQueue.SetMaterialRenderQueueOrder();
		}
	}
	
	public float Width
	{
		get
		{
			return m_width;
		}
		set
		{
			if(value != m_width)
			{
				m_width = value;
				
				// Widths below the two caps added together are raised to that minimum before the
				// rebuild.
				if(m_width < m_startCapWidth + m_endCapWidth)
				{
					m_width = m_startCapWidth + m_endCapWidth;
				}
				
				BuildMesh();
			}
		}
	}
	
	public Vector2 TextureOffset
	{
		get
		{
			return m_textureOffset;
		}
		set
		{
			// The value is stored even before Awake has found the renderer, and BuildMesh applies
			// it later.
			m_textureOffset = value;
			if(m_meshRenderer != null)
			{
				m_meshRenderer.material.mainTextureOffset = m_textureOffset;
			}
		}
	}
}
