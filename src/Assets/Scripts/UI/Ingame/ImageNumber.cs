/*
 * Draws an integer as a row of sprite glyphs cloned from the Image template, where animation
 * frames 0 to 9 are digits and frame 10 stands for any other character. The Number setter formats
 * the value according to option. SetNumber then reuses pooled clones in conImage, creating more
 * when needed, places each glyph using per-glyph Offset trims and spacing, and shifts the whole
 * object for alignment. Positions are recomputed from the Awake position every time, so repeated
 * sets do not drift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ImageNumber : MonoBehaviour
{
	//
	// private member variables
	//
	public enum Align		{ Left, Center, Right }
	public enum Option		{ None, Suffix, PreFix, Comma, Time }
	private string			strNumber;
	private Vector3			vOrgPos;

	//
	// public member variables
	//
	public PackedSprite			Image;
	public Align				align			= Align.Center;
	public Option				option;
	public float				size			= 1f;

	public float				spacing;
	/// <summary>
	/// Width trimmed from each glyph, indexed by digit, with entry 10 for the non-digit glyph.
	/// </summary>
	public float[]				Offset			= new float[11];

	public List< PackedSprite >	conImage		= new List< PackedSprite >();
	private Color				color			= new Color( 1f, 1f, 1f, 1f );


	//
	// private member functions
	//
	private void Awake()
	{
		vOrgPos	= gameObject.transform.localPosition;
	}

	private void Start()
	{
		// A Time display starts out showing 00,00,00.
		if( option == Option.Time )		Number	= 0;
	}

	private void Update()
	{
	}


	//
	// public member functions
	//
	public int Number
	{
		get
		{
			// Time mode always returns 0; otherwise the commas are stripped and the text is parsed
			// back.
			if( option == Option.Time )	return 0;
			else
			{
				StringBuilder str	= new StringBuilder( strNumber );
				str.Replace( ",", string.Empty, 0, str.Length );

				return int.Parse( str.ToString() );
			}
		}
		set
		{
			if( option == Option.Comma )
			{
				// The "#,#" format gives an empty string for 0, which is why the fallback exists.
				strNumber			= value.ToString( "#,#" ) == string.Empty ? 0.ToString() : value.ToString( "#,#" );
			}
			else if( option == Option.Time )
			{
				// Milliseconds become minutes, seconds and hundredths joined by commas, which draw
				// as frame 10, so 125340 gives 02,05,34.
				strNumber			= ( value / 60000 ).ToString( "00" ) + ",";
				strNumber			+= ( value % 60000 / 1000 ).ToString( "00" ) + ",";
				strNumber			+= ( value % 60000 % 1000 / 10 ).ToString( "00" );
			}
			else
			{
				strNumber			= value.ToString();
			}

			SetNumber( strNumber );
		}
	}

	void SetNumber( string str )
	{
		// Parks every pooled glyph far off at y=100000, so leftovers from a longer previous number
		// vanish; the glyphs used below are moved back.
		Init();
		gameObject.transform.localPosition	= vOrgPos;

		if( option == Option.PreFix )			str	= "," + str;
		else if( option == Option.Suffix )		str	+= ",";

		float cumoffset		= 0f;
		for( int i = 0; i < str.Length; i++ )
		{
			PackedSprite	spr;

			if( i < conImage.Count )
			{
				spr		= conImage[i];
				spr.Color	= new Color( 1f, 1f, 1f, 1f );
			}
			else
			{
				spr	= ( Instantiate( Image.gameObject ) as GameObject ).GetComponent< PackedSprite >();
				spr.Start();

				conImage.Add( spr );
			}

			spr.transform.parent				= gameObject.transform;
			spr.transform.localScale			= new Vector3( size, size, 1f );
			spr.transform.localPosition			= new Vector3( 0f, 0f, -1f );

			// Each glyph's x is half its trimmed width, plus i full widths minus all earlier
			// glyphs' trims, plus i*spacing. Example: with width 20, size 1, spacing 0 and every
			// Offset 4, x is 8, 24, 40.
			int num;
			if( !int.TryParse( str[i].ToString(), out num ) )
			{
				spr.PlayAnim( 0 );
				spr.SetCurFrame( 10 );
				spr.PauseAnim();
				
				spr.transform.localPosition	= new Vector3( spr.transform.localPosition.x + ( Image.width - Offset[10] ) * size / 2.0f + ( i * Image.width * size - cumoffset ) + i * spacing, 0.0f , spr.transform.localPosition.z );
				cumoffset	+= Offset[10];
			}
			else
			{
				spr.PlayAnim( 0 );
				spr.SetCurFrame( num );
				spr.PauseAnim();

				spr.transform.localPosition	= new Vector3( spr.transform.localPosition.x + ( Image.width - Offset[num] ) * size / 2.0f + ( i * Image.width * size - cumoffset ) + i * spacing, 0.0f , spr.transform.localPosition.z );
				cumoffset	+= Offset[num];
			}
			spr.Color	= color;
		}


		// speacilize position setting
		if( align == Align.Right )
		{
			// Measures the span from the first glyph's left edge to the last glyph's right edge.
			// Right alignment shifts left by all of it and Center by half.
			float lenght		= conImage[str.Length - 1].transform.localPosition.x + ( Image.width / 2 ) * size - ( conImage[0].transform.localPosition.x - ( Image.width / 2 ) * size );
			gameObject.transform.localPosition	= new Vector3( gameObject.transform.localPosition.x - lenght, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z );
		}
		else if( align == Align.Center )
		{
			float lenght		= conImage[str.Length - 1].transform.localPosition.x + ( Image.width / 2 ) * size - ( conImage[0].transform.localPosition.x - ( Image.width / 2 ) * size );
			gameObject.transform.localPosition	= new Vector3( gameObject.transform.localPosition.x - lenght / 2, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z );
		}
	}

	/// <summary>
	/// Sets a single sprite's frame the same way, without positioning it.
	/// </summary>
	void SetNumber( PackedSprite spr, string str )
	{
		int num;
		if( !int.TryParse( str, out num ) )
		{
			spr.PlayAnim( 0 );
			spr.SetCurFrame( 10 );
			spr.PauseAnim();
		}
		else
		{
			spr.PlayAnim( 0 );
			spr.SetCurFrame( num );
			spr.PauseAnim();
		}
	}

	void Init()
	{
		for( int i = 0; i < conImage.Count; i++ )
		{
			conImage[i].transform.localPosition	= new Vector3( 0f, 100000f, 0f );
		}
	}


	public Color fontColor
	{
		get
		{
			return color;
		}
		set
		{
			// Kept for glyphs laid out later and applied at once to every pooled one.
			color	= value;
			if( conImage.Count <= 0 )	return;

			for( int i = 0; i < conImage.Count; i++ )
			{
				conImage[i].Color	= value;
			}
		}
	}
}
