/*
 * Turns a PackedSprite into a nine-slice sprite. Its mesh is a 4x4 vertex grid whose inner rows
 * and columns are inset by SliceArea, so corners keep a fixed size while edges and center stretch.
 * Init swaps the base mesh for this grid, SetSizeXY positions the 16 vertices, and UpdateUVs
 * places matching texture coordinates inset by SliceArea converted to UV units. Under
 * ExecuteInEditMode, Update calls DoMirror, which acts only in the editor, revalidating against
 * the mirror and rebuilding the grid each frame.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SlicedSprite : PackedSprite
{
	//
	// eadtior code
	//
	public bool										aa;


	//
	// private member variable
	//
	public	Vector2		SliceArea;
	private	Mesh		m_mesh;


	//
	// private member function
	//
	void CreateMesh()
	{
		// Vertices are numbered row by row from the top-left, so index = row*4 + column. Each of
		// the nine cells is two triangles, (v, v+1, v+4) and (v+1, v+5, v+4), where v is its
		// top-left vertex, giving 18 triangles with one winding.
		base.m_spriteMesh.vertices	= new Vector3[ 16 ];
		base.m_spriteMesh.uvs		= new Vector2[ 16 ];
		base.m_spriteMesh.color		= new Color[ 16 ];
		base.m_spriteMesh.Init();

		m_mesh						= base.m_spriteMesh.mesh;
		m_mesh.triangles			= new int[]
										{
											0, 1, 4,
											1, 5, 4,
											1, 2, 5,
											2, 6, 5,
											2, 3, 6,
											3, 7, 6,
											4, 5, 8,
											5, 9, 8,
											5, 6, 9,
											6, 10, 9,
											6, 7, 10,
											7, 11, 10,
											8, 9, 12,
											9, 13, 12,
											9, 10, 13,
											10, 14, 13,
											10, 11, 14,
											11, 15, 14
										};

		base.m_spriteMesh.mesh	= m_mesh;
	}



	//
	// protected member function
	//
    protected override void Init()
    {
        // Runs only once a sprite mesh exists. The texture's pixel-to-UV setup comes before
        // CreateMesh, which rebuilds the grid on every call.
        if (base.m_spriteMesh != null)
        {
            if (base.persistent && !base.managed)
            {
                UnityEngine.Object.DontDestroyOnLoad(base.m_spriteMesh.mesh);
            }
            if (base.m_spriteMesh.texture != null)
            {
                this.SetPixelToUV(base.m_spriteMesh.texture);
            }
    		CreateMesh();
        }
    }

	public override void SetSize( float w, float h )
	{
		// The size is stored and units-per-UV recalculated before the plane-specific layout, and
		// resizedDelegate then receives the final size.
		if( base.m_spriteMesh == null )	return;

		base.width	= w;
		base.height	= h;
		base.CalcSizeUnitsPerUV();

		switch( base.plane )
		{
			case SPRITE_PLANE.XY:
				SetSizeXY( base.width, base.height );
				break;
			case SPRITE_PLANE.XZ:
				SetSizeXZ( base.width, base.height );
				break;
			case SPRITE_PLANE.YZ:
				SetSizeYZ( base.width, base.height );
				break;
		}

		if( resizedDelegate != null )	resizedDelegate( base.width, base.height, this );
	}

	void Update()
	{
		DoMirror();
	}

	protected override void SetSizeXY( float w, float h )
	{
		// CalcEdges fills topLeft and bottomRight first. Columns are left, left+SliceArea.x,
		// right-SliceArea.x and right; rows are top, top-SliceArea.y, bottom+SliceArea.y and
		// bottom. On a sprite narrower than twice SliceArea.x, or shorter than twice SliceArea.y,
		// the inner columns or rows cross.
		base.CalcEdges();

		Vector3[] verts							= base.m_spriteMesh.vertices;
		verts[0]								= new Vector3( base.offset.x + base.topLeft.x,																base.offset.y + base.topLeft.y, base.offset.z );
		verts[1]								= new Vector3( base.offset.x + base.topLeft.x + SliceArea.x,												base.offset.y + base.topLeft.y, base.offset.z );
		verts[2]								= new Vector3( base.offset.x + base.bottomRight.x - SliceArea.x,											base.offset.y + base.topLeft.y, base.offset.z );
		verts[3]								= new Vector3( base.offset.x + base.bottomRight.x,															base.offset.y + base.topLeft.y, base.offset.z );
		verts[4]								= new Vector3( base.offset.x + base.topLeft.x,																base.offset.y + base.topLeft.y - SliceArea.y, base.offset.z );
		verts[5]								= new Vector3( base.offset.x + base.topLeft.x + SliceArea.x,												base.offset.y + base.topLeft.y - SliceArea.y, base.offset.z );
		verts[6]								= new Vector3( base.offset.x + base.bottomRight.x - SliceArea.x,											base.offset.y + base.topLeft.y - SliceArea.y, base.offset.z );
		verts[7]								= new Vector3( base.offset.x + base.bottomRight.x,															base.offset.y + base.topLeft.y - SliceArea.y, base.offset.z );
		verts[8]								= new Vector3( base.offset.x + base.topLeft.x,																base.offset.y + base.bottomRight.y + SliceArea.y, base.offset.z );
		verts[9]								= new Vector3( base.offset.x + base.topLeft.x + SliceArea.x,												base.offset.y + base.bottomRight.y + SliceArea.y, base.offset.z );
		verts[10]								= new Vector3( base.offset.x + base.bottomRight.x - SliceArea.x,											base.offset.y + base.bottomRight.y + SliceArea.y, base.offset.z );
		verts[11]								= new Vector3( base.offset.x + base.bottomRight.x,															base.offset.y + base.bottomRight.y + SliceArea.y, base.offset.z );
		verts[12]								= new Vector3( base.offset.x + base.topLeft.x,																base.offset.y + base.bottomRight.y, base.offset.z );
		verts[13]								= new Vector3( base.offset.x + base.topLeft.x + SliceArea.x,												base.offset.y + base.bottomRight.y, base.offset.z );
		verts[14]								= new Vector3( base.offset.x + base.bottomRight.x - SliceArea.x,											base.offset.y + base.bottomRight.y, base.offset.z );
		verts[15]								= new Vector3( base.offset.x + base.bottomRight.x,															base.offset.y + base.bottomRight.y, base.offset.z );

		base.m_spriteMesh.UpdateVerts();
	}

	public override void UpdateUVs()
	{
		// Frame data is copied in first. Truncated and clipped sprites then get uvRect rebuilt
		// from the frame UVs, bleed compensation and clip percentages, while other sprites keep
		// their uvRect.
		scaleFactor			= frameInfo.scaleFactor;
		topLeftOffset		= frameInfo.topLeftOffset;
		bottomRightOffset	= frameInfo.bottomRightOffset;

		if( truncated )
		{
			uvRect.x	= frameInfo.uvs.xMax + bleedCompensationUV.x - frameInfo.uvs.width * tlTruncate.x * leftClipPct;
			uvRect.y	= frameInfo.uvs.yMax + bleedCompensationUV.y - frameInfo.uvs.height * brTruncate.y * bottomClipPct;

			uvRect.xMax	= frameInfo.uvs.x + bleedCompensationUVMax.x + frameInfo.uvs.width * brTruncate.x * rightClipPct;
			uvRect.yMax	= frameInfo.uvs.y + bleedCompensationUVMax.y + frameInfo.uvs.height * tlTruncate.y * topClipPct;
		}
		else if( clipped )
		{
			Rect realUVs	= Rect.MinMaxRect( frameInfo.uvs.x + bleedCompensationUV.x, frameInfo.uvs.y + bleedCompensationUV.y, frameInfo.uvs.xMax + bleedCompensationUVMax.x, frameInfo.uvs.yMax + bleedCompensationUVMax.y );

			uvRect.x	= Mathf.Lerp( realUVs.xMax, realUVs.x, leftClipPct );
			uvRect.y	= Mathf.Lerp( realUVs.yMax, realUVs.y, bottomClipPct );

			uvRect.xMax	= Mathf.Lerp( realUVs.x, realUVs.xMax, rightClipPct );
			uvRect.yMax	= Mathf.Lerp( realUVs.y, realUVs.yMax, topClipPct );
		}

		if( base.m_spriteMesh == null )	return;

		Vector2[] uvs		= base.m_spriteMesh.uvs;
		float fUV			= 0.0f;
		float fUV2			= 0.0f;

		// Here SliceArea counts texels: 16 on a 256-wide texture gives 0.0625 in UV. Without a
		// texture the insets are 0, and the inner UVs fall onto the outer ones.
		if( m_spriteMesh.texture != null )
		{
			fUV				= SliceArea.x / m_spriteMesh.texture.width;
			fUV2			= SliceArea.y / m_spriteMesh.texture.height;
		}

		// Row 0 takes uvRect.yMax because the top of the grid maps to the top of the frame; each
		// UV matches its vertex's place in the grid.
		uvs[0]				= new Vector2( uvRect.x, uvRect.yMax );
		uvs[1]				= new Vector2( uvRect.x + ( fUV ), uvRect.yMax );
		uvs[2]				= new Vector2( uvRect.xMax - ( fUV ), uvRect.yMax );
		uvs[3]				= new Vector2( uvRect.xMax, uvRect.yMax );
		uvs[4]				= new Vector2( uvRect.x, uvRect.yMax - ( fUV2 ) );
		uvs[5]				= new Vector2( uvRect.x + ( fUV ), uvRect.yMax - ( fUV2 ) );
		uvs[6]				= new Vector2( uvRect.xMax - ( fUV ), uvRect.yMax - ( fUV2 ) );
		uvs[7]				= new Vector2( uvRect.xMax, uvRect.yMax - ( fUV2 ) );
		uvs[8]				= new Vector2( uvRect.x, uvRect.y + ( fUV2 ) );
		uvs[9]				= new Vector2( uvRect.x + ( fUV ), uvRect.y + ( fUV2 ) );
		uvs[10]				= new Vector2( uvRect.xMax - ( fUV ), uvRect.y + ( fUV2 ) );
		uvs[11]				= new Vector2( uvRect.xMax, uvRect.y + ( fUV2 ) );
		uvs[12]				= new Vector2( uvRect.x, uvRect.y );
		uvs[13]				= new Vector2( uvRect.x + ( fUV ), uvRect.y );
		uvs[14]				= new Vector2( uvRect.xMax - ( fUV ), uvRect.y );
		uvs[15]				= new Vector2( uvRect.xMax, uvRect.y );

		m_spriteMesh.UpdateUVs();
	}


	public override void SetColor( Color c )
	{
		// The color is stored even with no mesh yet; otherwise all 16 vertex colors are set and
		// pushed to the mesh.
		color	= c;
		if( base.m_spriteMesh == null )	return;

		for( int i = 0; i < m_spriteMesh.color.Length; i++ )
		{
			m_spriteMesh.color[i]	= c;
		}

		if( base.m_spriteMesh != null )	m_spriteMesh.UpdateColors( color );
	}

	public override void DoMirror()
	{
		// In play mode this returns at once, so Update does nothing.
		if( UnityEngine.Application.isPlaying )	return;

		// A zero screen size means Start has not yet run in the editor.
		if( screenSize.x == 0f || screenSize.y == 0f )	Start();

		if( mirror == null )
		{
			mirror	= new SpriteRootMirror();
			mirror.Mirror( this );
		}

		mirror.Validate( this );

		// Rebuilds the 16-vertex grid after each validation.
		this.Init();
	}
}
