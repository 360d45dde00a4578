using UnityEngine;

/// <summary>
/// Draws an arc as a strip of 40 point pairs: inner radius m_radius1, band width m_radius2.
/// </summary>
public class CircleProgressor : MonoBehaviour
{
	const int DOTS_COUNT = 40; 
	private float DEGREES_TO_DRAW;
	float DEGREES_OFFSET;

	public Color color = new Color( 1,1,1,1);
	public float MAX_DEGREES_TO_DRAW = 360f;
	int m_vertCount;
	
	public float m_radius1 = 2f;
	public float m_radius2 = 0.04f;
	public int m_orderInLayer;

	Vector3[] _vertices;
	Vector3[] _normals;
	Color[] _colors;

	int [] indexes;
	
	Mesh _meshCashed;
	
	float _oldPercent = -1;
	
	void Awake()
	{
		_meshCashed = GetComponent<MeshFilter>().mesh;

		SetVals(1, 1);
		SetLayer( "FX", 13);
	}
	
	public void SetLayer( string layer, int order)
	{
		GetComponent<Renderer>().sortingLayerName = layer;
		GetComponent<Renderer>().sortingOrder = order;
	}
	
	public void SetVals (int curr, int max)
	{
		// A max of 0 with a positive curr gives infinity, which is clamped to 1.
		float _percent = (float)curr / (float)(max);
		
		if(_percent < 0)
			_percent = 0;
		if(_percent > 1)
			_percent = 1;
		
		// Skips the rebuild if the fraction is unchanged; _oldPercent starts at -1, so the first
		// call always builds.
		if(_oldPercent == _percent)
			return;
		
		_oldPercent  = _percent;
		
		// With MAX_DEGREES_TO_DRAW 360, 3 of 4 gives 270 degrees.
		DEGREES_TO_DRAW =  MAX_DEGREES_TO_DRAW*_percent;
		
		Setup();
		
		Draw();
		
	}
	

	
	void Update()
	{
		// Colors are only rebuilt in Setup, so a color change shows after the next SetVals with a
		// new fraction.
		Draw();
	}
	
	void Draw()
	{
		_meshCashed.Clear ();
		_meshCashed.vertices = _vertices;

		_meshCashed.colors = _colors;

		
		
		_meshCashed.triangles = indexes;
	}


	void Setup()
	{
		m_vertCount = DOTS_COUNT*2;
		_vertices 	= new Vector3[ m_vertCount ];
		_colors 	= new Color[ m_vertCount ];
		_normals	= new Vector3[ m_vertCount ];

		indexes 	= new int[ m_vertCount * 3] ;

		// DEGREES_OFFSET stays 0 in this class, so arcs start on the positive x axis and run
		// counterclockwise.
		float _deg = DEGREES_OFFSET;
		// Spread over 39 gaps so the last pair lands on the arc's end; 360 degrees gives about
		// 9.23 per step.
		float _d = DEGREES_TO_DRAW / (DOTS_COUNT - 1);

		for( int i = 0; i < m_vertCount; i += 2 )
		{
			float _cos = Mathf.Cos(_deg / 180f * Mathf.PI);
			float _sin = Mathf.Sin(_deg / 180f * Mathf.PI);

			Vector3 _v1 = new Vector3(_cos * m_radius1, _sin* m_radius1, 0 );
			Vector3 _v2 = new Vector3(_cos * (m_radius1 + m_radius2), _sin * (m_radius1 + m_radius2), 0);

			_vertices[i] = _v1;		_vertices[ i + 1 ] = _v2;
			_colors[ i ] = color;	_colors[i + 1] = color;

			_normals[i]		= new Vector3();
			_normals[i + 1]	= new Vector3();

			_deg += _d;
		}
		
		int _iter = 0;

		for( int i = 0; i < m_vertCount; i++ )
		{
			int _a = i + 1;
			int _b = i + 2;

			// Clamping turns the last two triangles into degenerate ones that draw nothing.
			if( _a >= m_vertCount )_a = m_vertCount - 1;
			if( _b >= m_vertCount )_b = m_vertCount - 1;

			// Alternating index order keeps the same winding across the strip.
			if (i % 2 > 0)
			{
				indexes[_iter] = i;
				indexes[_iter + 1] = _a;
				indexes[_iter + 2] = _b;
			}
			else
			{
				indexes[_iter + 1] = i;
				indexes[_iter] = _a;
				indexes[_iter + 2] = _b;
			}

			_iter += 3;
		}
		
	}

    public void SetBarColorMoreAmmo()
    {
        color = SimpleProgressor.myYellow;
    }

	public void SetGreenBarColor()
	{
		color = SimpleProgressor.myGreen;
	}
}
