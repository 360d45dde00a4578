/*
 * Builds and animates a generated water surface and two border strips, and passes trigger contacts
 * to the parent WaterPool. CreateCirle must run first: it sets the vertex count, the UV and
 * triangle arrays, and a unit circle. CreateQuad then bends a straight line of vertices around a
 * square of side m_size, rounds its corners and keeps a static copy. CreateWave fills the wave
 * heights, MoveWavesNew scrolls them around the outline on each call, and SetBorderMesh and
 * UpdateBorderMesh build strips just inside and just outside the outline. Update itself only
 * drives the tesla lighting, and blood strength and hue are pushed into three materials on
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

public class Water : MonoBehaviour {

	[Range(0,1)]
	[SerializeField]
	private float m_speed = 1f;
	[SerializeField]
	[Range(0,1)]
	private float m_waterSpeed = 0.1f;
	/// <summary>
	/// Angular spacing of the circle vertices in degrees; 3 gives FloorToInt(360/3) = 120 outline
	/// vertices plus one center vertex.
	/// </summary>
	private float m_degreBetweenVetrex = 3f;
	private float m_cornerOffset = 0.3f;
	/// <summary>
	/// Side length of the square outline; CreateQuad spreads a perimeter of m_size*4 over the
	/// outline vertices.
	/// </summary>
	private float m_size = 3f;
	/// <summary>
	/// Bounds passed to Random.Range in CreateWave for each wave height, which is added to a
	/// vertex's distance from the center.
	/// </summary>
	private float m_waveMin = 0.7f;
	private float m_waveMax = 1f;
	/// <summary>
	/// Number of raised wave slots CreateWave writes, at indices 10, 20, ... 110 for the value 11.
	/// </summary>
	private float m_waveCount = 11f;
	private Mesh m_mesh;
	private Mesh m_borderMesh;
	private Mesh m_borderMesh2;
	private WaterPool m_waterPool;
	private Material m_waterMaterial;
	private Material m_borderMaterial1;
	private Material m_borderMaterial2;
	/// <summary>
	/// Scratch vector shared by MoveWavesNew and UpdateBorderMesh; each use overwrites it first, so
	/// it carries no state between calls.
	/// </summary>
	private Vector3 m_dist = new Vector3();

	private List<float> m_nextWave = new List<float>(10);
	/// <summary>
	/// Tesla rays currently overlapping this trigger, kept in step by OnTriggerEnter2D and
	/// OnTriggerExit2D and read by UpdateTesla.
	/// </summary>
	List<TeslaRay> m_arrTesla = new List<TeslaRay>();
	private Game m_game;

	/// <summary>
	/// Perimeter distance between neighbouring outline vertices before they are bent around the
	/// square.
	/// </summary>
	private float m_step;

	#region quad
	/// <summary>
	/// Outline vertices, with the last entry holding the square's center and the rest following the
	/// perimeter; m_quadVertStatic is the undisturbed copy that MoveWavesNew measures from.
	/// </summary>
	private Vector3[] m_quadVert;
	private Vector3[] m_quadVertStatic;
	/// <summary>
	/// Outline vertex count without the center, set by CreateCirle; every other array size derives
	/// from it.
	/// </summary>
	private int m_vertexCoint;
	#endregion

	#region circle
	/// <summary>
	/// Mesh vertex buffer, one longer than the outline so that its final slot holds the center used
	/// by the triangle fan.
	/// </summary>
	private Vector3[] m_vertices;
	private int[] m_triangles;
	private Vector2[] m_uv;
	private Color[] m_colors;
	private Vector3[] m_circleVert;
	#endregion

	//waves
	private float[] m_wavesLenght;
	/// <summary>
	/// Progress in [0,1) from one wave slot to the next; m_indexOffset counts the whole slots
	/// scrolled and wraps at the array length.
	/// </summary>
	private float m_currentLerpOffset;
	private int m_indexOffset;
	/// <summary>
	/// Border 1's inner edge sits at 0.9 of each center distance plus that vertex's wave height;
	/// border 2 uses 1.015, just outside the outline.
	/// </summary>
	float m_borderWidth = 0.9f;
	float m_borderWidth2 = 1.015f;
	Vector2 m_textureOffste = new Vector2(0, 0);

	/// <summary>
	/// Per-vertex unit direction and distance from the center, cached by the first MoveWavesNew
	/// call from the static outline.
	/// </summary>
	private Vector3[] m_staticVertDist;
	private float[] m_staticDistLen;

	//border 1
	private Vector3[] m_borderDist;
	private float[] m_borderLen;
	private Vector3[] m_borderVertices;
	private int[] m_borderTriangles;
	private Vector2[] m_borderUV;


	/// <summary>
	/// Falls back to the scene object named Game when the singleton is not set yet; the pool must
	/// be this object's parent, since contacts and the tesla lighting go through it.
	/// </summary>
	void Start () {
		m_game = Game.instance;
		if(m_game==null)
		{
			m_game =	GameObject.Find("Game").GetComponent<Game>();
		}
		m_waterPool = transform.parent.gameObject.GetComponent<WaterPool>();
	}

	void Update () {
		UpdateTesla();
	}

	/// <summary>
	/// Lays m_vertexCoint+1 points along a line of length 4*m_size, then folds each onto the
	/// square: top edge, right edge, bottom edge leftward, left edge upward. With size 3 and 120
	/// vertices the step is 0.1, so vertex 45 at x 4.5 lands on the right edge at (3, -1.5) with UV
	/// (1, 0.5). CreateCirle must run first to set m_vertexCoint and m_uv. The last slot becomes
	/// the center, SmoothQuad rounds the corners, and everything is lifted by m_size so the square
	/// spans y 0 to m_size.
	/// </summary>
	void CreateQuad()
	{
		m_quadVert = new Vector3[m_vertexCoint + 1];
		m_quadVertStatic = new Vector3[m_vertexCoint + 1];
		m_step = (m_size*4) / (m_vertexCoint);
		for (int j = 0; j < m_quadVert.Length; j++)
		{
			m_quadVert[j].x = (m_step*j);
			m_quadVert[j].y = 0;
			m_uv[j] = new Vector2(m_quadVert[j].x / m_size, 0);
		}
		// The last slot is left out here because it is overwritten by the center below.
		for (int j = 0; j < m_quadVert.Length-1; j++)
		{
			if(m_quadVert[j].x>m_size && m_quadVert[j].x <= m_size*2)
			{
				m_quadVert[j].y -= (m_quadVert[j].x-m_size);
				m_quadVert[j].x = m_size;
				m_uv[j] = new Vector2(1, -m_quadVert[j].y/m_size);
			}else if(m_quadVert[j].x>m_size*2 && m_quadVert[j].x <= m_size*3)
			{
				m_quadVert[j].y -= m_size;
				m_quadVert[j].x = m_size-(m_quadVert[j].x-m_size*2);
				m_uv[j] = new Vector2(m_quadVert[j].x/m_size, 1);
			}else if(m_quadVert[j].x>m_size*3)
			{
				m_quadVert[j].y -= (m_size)-(m_quadVert[j].x-m_size*3);
				m_quadVert[j].x = 0;
				m_uv[j] = new Vector2(0, -m_quadVert[j].y/m_size);
			}
		}
		m_quadVert[m_vertexCoint] = new Vector3(m_size/2,-m_size/2);//center
		m_uv[m_vertexCoint] = new Vector3(0.5f,0.5f);//center

		SmoothQuad();
		// The static copy is taken after smoothing and lifting, so MoveWavesNew measures wave
		// offsets from the rounded outline.
		for(int j=0;j<m_quadVert.Length;j++)
		{
			m_quadVert[j].y+=m_size;
			m_quadVertStatic[j] = m_quadVert[j];
		}
	}

	/// <summary>
	/// Sizes all per-vertex arrays from the angular spacing and builds a triangle fan around the
	/// center at index m_vertexCoint. Each triangle is ((i+1) mod n, center, i), so with 120
	/// vertices the last one is (0, 120, 119) and closes the ring. The circle points have radius
	/// 0.5 around the origin.
	/// </summary>
	void CreateCirle()
	{
		m_vertexCoint = Mathf.FloorToInt(360/m_degreBetweenVetrex);
		m_vertices = new Vector3[m_vertexCoint+1];
		m_circleVert = new Vector3[m_vertexCoint+1];
		m_triangles = new int[m_vertexCoint * 3];
		m_colors = new Color[m_vertices.Length];
		m_uv = new Vector2[m_vertices.Length];
		// Only the center vertex gets a color here; the others keep the default all-zero color.
		m_colors[m_colors.Length-1] = Color.red;
		m_uv[m_uv.Length-1] = new Vector2(0.5f, 0.5f);

		float radians = 60;

		for(int i=0;i<m_vertexCoint;i++)
		{
			float x = Mathf.Cos(i*2*Mathf.PI / m_vertexCoint);
			float y = Mathf.Sin(i*2*Mathf.PI / m_vertexCoint);
			Vector3 newPostion = new Vector3(x *1f/2, y *1f/2, 0);
			m_circleVert[i] = (newPostion);
			radians+=m_degreBetweenVetrex;
		}

		for(int i = 0; i < m_vertexCoint; i++)
		{
			m_triangles[i * 3] = (i + 1)%m_vertexCoint;
			m_triangles[i * 3 + 1] = m_vertexCoint;
			m_triangles[i * 3 + 2] = i;
		}
	}



	/// <summary>
	/// Rounds the square's corners with five passes of an in-place five-point moving average, so
	/// left neighbours are already averaged within the same pass. The outline is copied into a
	/// longer buffer whose tail repeats the start (120 vertices plus 30 wrapped ones), so the
	/// corner at index 0 is averaged with its true neighbours from the end of the loop. The first
	/// m_circleVert.Length/8 (15) vertices are then taken from that wrapped tail and the rest from
	/// their own positions; the center is left alone.
	/// </summary>
	void SmoothQuad()
	{
		Vector3[] vert = new Vector3[m_vertexCoint+ Mathf.FloorToInt(m_vertexCoint/4)];
		for (int i = 0; i < vert.Length; i++)
		{
			
			int j = i;
			if (j>=m_quadVert.Length-1)
			{
				j-=(m_quadVert.Length-1);
			}
			vert[i] = m_quadVert[j];
		}
		

		int iterations = 5;
		for (int i = 0; i < iterations; i++)
		{
			for (int j = 2; j < vert.Length-3; j++)
			{
				vert[j] = (vert[j-2] + vert[j-1] + vert[j] + vert[j+1] + vert[j+2])/5;
			}
		}
		for (int j = 0; j < m_circleVert.Length/8; j++)
		{
			m_quadVert[j] = vert[m_vertices.Length-1+j];
		}
		for (int j = m_circleVert.Length/8; j < m_circleVert.Length-1; j++)
		{
			m_quadVert[j] = vert[j];
		}
		

	}

	/// <summary>
	/// Uses the same in-place five-point average as SmoothQuad but on the wave heights; the first
	/// two and last three entries never change, so this smoothing does not wrap around the loop.
	/// </summary>
	void Smooth(int _iteration)
	{
		for (int i = 0; i < _iteration; i++)
		{
			for (int j = 2; j < m_wavesLenght.Length-3; j++)
			{
				m_wavesLenght[j] = (m_wavesLenght[j-2] + m_wavesLenght[j-1] + m_wavesLenght[j] + m_wavesLenght[j+1] + m_wavesLenght[j+2])/5;
			}
		}
	}

	/// <summary>
	/// Allocates one height per outline vertex and raises m_waveCount slots, 10 apart starting at
	/// 10, to a random height in [m_waveMin, m_waveMax). The highest slot, 10*m_waveCount, must
	/// stay below the outline count; it is 110 of 120 by default.
	/// </summary>
	void CreateWave()
	{
		m_wavesLenght = new float[m_vertices.Length - 1];//+1 offset
		for(int i=0;i<m_waveCount;i++)
		{
			float offset = 0;
			float waveSize =  Random.Range(m_waveMin , m_waveMax);
			
			if(Random.Range(0, 100)<50)
			{}
			m_wavesLenght[10+(10*i)] =waveSize;

		}
	}


	/// <summary>
	/// Scrolls the wave profile around the outline. The first call caches each outline vertex's
	/// direction and distance from the center. Each call advances m_currentLerpOffset by m_speed
	/// times the game time speed, and on reaching 1 it resets to 0 and moves m_indexOffset on by
	/// one slot. Vertex i goes to center + direction * (static distance + height), with the height
	/// interpolated from slot i-offset toward slot i-1-offset, both wrapped. With offset 3, vertex
	/// 5 moves from slot 2 to slot 1; offset 4 then starts it at slot 1, so the motion is
	/// continuous.
	/// </summary>
	void MoveWavesNew()
	{
		bool isStatic = false;
		if (m_staticDistLen== null)
		{
			m_staticVertDist = new Vector3[m_quadVertStatic.Length];
			m_staticDistLen = new float[m_quadVertStatic.Length];
			isStatic = true;
		}
		
		if(m_speed>0)
		{
			m_currentLerpOffset +=m_speed* m_game.m_timeSpeed;
			// Any overshoot past 1 is dropped instead of being carried into the next slot.
			if(m_currentLerpOffset >= 1)
			{
				m_currentLerpOffset=0;
				m_indexOffset++;
			}

		
			if(m_indexOffset%10 == 0)
			{
			}

			if(m_indexOffset >= m_wavesLenght.Length)
			{
				m_indexOffset -= m_wavesLenght.Length;
			}


			int lerpStart = 0;
			int lerpEnd = 0;

			// Walks down from the last outline vertex; the center at the final index is never
			// moved, so it stays the reference point.
			for(int i = m_quadVert.Length-2;i >= 0; i--)
			{
				lerpStart = i - m_indexOffset;
				lerpEnd = i - 1- m_indexOffset;
					
				if(lerpEnd<0)
				{
					lerpEnd+=m_quadVert.Length-1;	
				}
				if (lerpStart < 0)
				{
					lerpStart += m_quadVert.Length-1;
				}

			
				
				float lenght = 0;
				if (isStatic)//Static vertices distance
				{
					m_dist.x = m_quadVertStatic[i].x - m_quadVertStatic[m_quadVert.Length - 1].x;
					m_dist.y = m_quadVertStatic[i].y - m_quadVertStatic[m_quadVert.Length - 1].y;
					lenght = m_dist.magnitude;
					m_dist.Normalize();
					m_staticDistLen[i] = lenght;
					m_staticVertDist[i] = m_dist;
				}
				else
				{
					lenght = m_staticDistLen[i];
					m_dist = m_staticVertDist[i];
				}
				

				float lerpedValue = Mathf.Lerp(m_wavesLenght[lerpStart], m_wavesLenght[lerpEnd], m_currentLerpOffset);     //формуа линейной интерполяции результат присвоиваем c      
				lenght += lerpedValue; 
				m_dist *= lenght;
				m_dist += m_quadVert[m_quadVert.Length -1];
				m_quadVert[i] = m_dist;
			}
			// Copies the center as well, so m_vertices matches the fan's center index.
			for (int i = 0; i < m_quadVert.Length; i++)
			{
				m_vertices[i] = m_quadVert[i];
			}
		}

		m_mesh.vertices = m_vertices;
		m_mesh.RecalculateBounds();
	}

	/// <summary>
	/// Sets the wave slot that vertex 0 currently starts from to a height of 1. With offset 5 and
	/// 120 slots this is slot 115, the same wrap that MoveWavesNew uses for lerpStart.
	/// </summary>
	void CreateNextWave()
	{
		int offset = -m_indexOffset;
		if (offset < 0)
		{
			offset += m_wavesLenght.Length;
		}
		m_wavesLenght[offset] = 1;


	}







	/// <summary>
	/// Refreshes the vertex positions of one border strip and keeps the triangles from
	/// SetBorderMesh, which must have sized m_borderVertices. Border 1 pairs each outline vertex
	/// with a point at 0.9 of its cached center distance plus the unshifted wave height at that
	/// index. Border 2 recomputes the direction from the current outline on every call and scales
	/// it by 1.015.
	/// </summary>
	void UpdateBorderMesh(int _BorderIndex)
	{
		bool isStatic = false;
		if (m_borderDist== null)
		{
			isStatic = true;
			m_borderDist = new Vector3[m_quadVert.Length];
			m_borderLen = new float[m_quadVert.Length];
		}

		Vector3 vertFirst = new Vector3();

		float lengthV = 0;

		for (int i = 0; i < m_quadVert.Length-1; i++)
		{
			
			vertFirst = m_quadVert[i];//Vert
			if (isStatic)
			{
				m_dist.x = m_quadVert[i].x - m_quadVert[m_quadVert.Length-1].x;
				m_dist.y = m_quadVert[i].y - m_quadVert[m_quadVert.Length-1].y;
				lengthV = m_dist.magnitude;
				m_dist.Normalize();
				m_borderDist[i] = m_dist;
				m_borderLen[i] = lengthV;
			}
			else
			{
				m_dist = m_borderDist[i];
				lengthV = m_borderLen[i];
			}
			if(_BorderIndex == 1)
			{
				m_dist *= (lengthV * m_borderWidth + m_wavesLenght[i]);
			}
			else
			{
				m_dist.x = m_quadVert[i].x - m_quadVert[m_quadVert.Length-1].x;
				m_dist.y = m_quadVert[i].y - m_quadVert[m_quadVert.Length-1].y;
				lengthV = m_dist.magnitude;
				m_dist.Normalize();
				m_dist *= (lengthV * m_borderWidth2);
			}
			

			m_dist += m_quadVert[m_quadVert.Length-1];
			// Border 2 stores each pair in the opposite slots from border 1, which reverses the
			// winding of the triangles built from the same index pattern.
			if (_BorderIndex == 1)
			{
				m_borderVertices[i*2] = vertFirst;//Vert
				m_borderVertices[i*2+1] = m_dist;//Dist
			}
			else
			{
				m_borderVertices[i*2+1] = vertFirst;
				m_borderVertices[i*2] = m_dist;
			}
			
		}
	
		if (_BorderIndex == 1)
		{
			m_borderMesh.vertices = m_borderVertices;
			m_borderMesh.RecalculateBounds();
		}
		else
		{
			m_borderMesh2.vertices = m_borderVertices;
			m_borderMesh2.RecalculateBounds();
		}
	}	

	/// <summary>
	/// Allocates and fills one border strip with two vertices per outline vertex (240 for 120) and
	/// two triangles per outline vertex (720 indices). Positions follow the same rules as
	/// UpdateBorderMesh. The strip alternates (i+1, i, i+2) for even i and (i, i+1, i+2) for odd i,
	/// for example (1,0,2) and then (1,2,3). The loop runs 121/4*4*2-2 = 238 times, and the last
	/// six indices add (1, 239, 238) and (0, 1, 238) to join the end of the strip back to its
	/// start.
	/// </summary>
	void SetBorderMesh(int _BorderIndex)
	{
		m_borderVertices = new Vector3[(m_vertices.Length)*2-2];
		m_borderTriangles = new int[m_triangles.Length*2];
		m_borderUV = new Vector2[m_borderVertices.Length];

		Vector3 vertFirst = new Vector3();
		Vector3 vertSecond = new Vector3();

		float lengthV = 0;

		for (int i = 0; i < m_quadVert.Length-1; i++)
		{
		
			vertFirst = m_quadVert[i];//Vert

			vertSecond = (m_quadVert[i] - m_quadVert[m_quadVert.Length-1]);
			lengthV = vertSecond.magnitude;
			vertSecond.Normalize();
			if(_BorderIndex == 1)
			{
				vertSecond *= (lengthV * m_borderWidth + m_wavesLenght[i]);
			}
			else
			{
				vertSecond *= (lengthV * m_borderWidth2);
			}
		

			vertSecond += m_quadVert[m_quadVert.Length-1];
			if (_BorderIndex == 1)
			{
				m_borderVertices[i*2] = vertFirst;//Vert
				m_borderVertices[i*2+1] = vertSecond;//Dist
			}
			else
			{
				m_borderVertices[i*2+1] = vertFirst;
				m_borderVertices[i*2] = vertSecond;
			}
			// Even slots take the outline UV and odd slots that UV scaled by m_borderWidth; only
			// border 2 is given these UVs below.
			m_borderUV[i*2] =  m_uv[i];
			m_borderUV[i*2+1] = m_uv[i] * m_borderWidth;
		}

		m_borderTriangles[0] = 1;
		m_borderTriangles[1] = 0;
		m_borderTriangles[2] = 2;
		for (int i = 0; i < m_quadVert.Length/4*4*2-2; i++)
		{
			if (i%2==0)
			{
				m_borderTriangles[i*3] = i+1;
				m_borderTriangles[i*3+1] = i;
				m_borderTriangles[i*3+2] = i+2;

			}
			else
			{
				m_borderTriangles[i*3] = i;
				m_borderTriangles[i*3+1] = i+1;
				m_borderTriangles[i*3+2] = i+2;
			}
		}
		m_borderTriangles[m_borderTriangles.Length-6] = 1;
		m_borderTriangles[m_borderTriangles.Length-5] = m_borderVertices.Length-1;
		m_borderTriangles[m_borderTriangles.Length-4] = m_borderVertices.Length-2;
		m_borderTriangles[m_borderTriangles.Length-3] = 0;
		m_borderTriangles[m_borderTriangles.Length-2] = 1;
		m_borderTriangles[m_borderTriangles.Length-1] = m_borderVertices.Length-2;
		if (_BorderIndex == 1)
		{
			m_borderMesh.vertices = m_borderVertices;
			m_borderMesh.triangles = m_borderTriangles;
			m_borderMesh.RecalculateBounds();
		}
		else
		{
			m_borderMesh2.vertices = m_borderVertices;
			m_borderMesh2.triangles = m_borderTriangles;
			m_borderMesh2.uv = m_borderUV;
			m_borderMesh2.RecalculateBounds();
		}
	}	


	/// <summary>
	/// Runs every physics step while a player-tagged collider stays inside, so the pool's upward
	/// force is applied continuously.
	/// </summary>
	void OnTriggerStay2D(Collider2D _collider)
	{
		if(_collider.tag == "Player")
		{
			m_waterPool.AddForcePartsInWater(_collider.gameObject.GetComponent<Rigidbody2D>());
			
		}
	}

	/// <summary>
	/// A player part entering the water gets water drag and a splash, and only a living head
	/// switches on the underwater effect; tesla rays are only recorded. Player-tagged colliders are
	/// assumed to carry a Rigidbody2D and a RagdollPart.
	/// </summary>
	void OnTriggerEnter2D(Collider2D _collider)
	{
		

		if (_collider.tag == "Player")
		{
			m_waterPool.SpeedDownInWater(_collider.gameObject.GetComponent<Rigidbody2D>(), true);
			m_waterPool.CreateSplash(_collider.gameObject.GetComponent<Rigidbody2D>());
			RagdollPart rdP = _collider.gameObject.GetComponent<RagdollPart>();
			rdP.EnterWater();
			if (rdP.GetPartType() == (int)RagdollParts.HEAD && !rdP.isDead) {
				SoundManager.UnderwaterEffect(true);
			}
		}
		if(_collider.gameObject.tag == "tesla_ray")
		{
			m_arrTesla.Add(_collider.gameObject.GetComponent<TeslaRay>());
		}
	}

	/// <summary>
	/// Exit restores drag and turns the underwater effect off for any head, dead or alive.
	/// </summary>
	void OnTriggerExit2D(Collider2D _collider)
	{
		

		if (_collider.tag == "Player")
		{
			m_waterPool.SpeedDownInWater(_collider.gameObject.GetComponent<Rigidbody2D>(), false);
			
			RagdollPart rdP = _collider.gameObject.GetComponent<RagdollPart>();
			rdP.ExitWater();
			if (rdP.GetPartType() == (int)RagdollParts.HEAD) {
				SoundManager.UnderwaterEffect(false);
			}
		}
		if(_collider.gameObject.tag == "tesla_ray")
		{
			m_arrTesla.Remove(_collider.gameObject.GetComponent<TeslaRay>());
		}
	}

	/// <summary>
	/// Does nothing in build mode. Otherwise it plays the pool's lighting particles while any
	/// tracked ray reports needAttack and stops them when none does, calling Play or Stop only when
	/// the state changes.
	/// </summary>
	private void UpdateTesla()
	{
		if(Game.state == Game.BUILD_MODE)
			return;

		bool isOk =false;
		for(int i=0;i<m_arrTesla.Count;i++)
		{
			if(m_arrTesla[i].needAttack == true)
			{
				isOk = true;
				break;
			}
		}
		if(isOk)
		{
			if(m_waterPool.lighting.isPlaying==false)
				m_waterPool.lighting.Play();
		}
		else
		{
			if(m_waterPool.lighting.isPlaying==true)
				m_waterPool.lighting.Stop();
		}
			
		
	}


	/// <summary>
	/// Adds a horizontal scroll scaled by the game time speed and hands the running total to the
	/// shader's _Offset.
	/// </summary>
	private void UpdateWaterTextureOffset()
	{
		m_textureOffste.x += m_waterSpeed*m_game.m_timeSpeed;
		m_waterMaterial.SetFloat("_Offset", m_textureOffste.x);
	}

	/// <summary>
	/// Applies one blood blend value to the water material and both border materials so all three
	/// stay matched.
	/// </summary>
	public void SetBlood(float _val)
	{
		m_waterMaterial.SetFloat("_BloodLerp", _val);
		m_borderMaterial1.SetFloat("_BloodLerp", _val);
		m_borderMaterial2.SetFloat("_BloodLerp", _val);

	}

	/// <summary>
	/// Takes only the hue of the current skin's blood color and applies it to each named material
	/// color, so their saturation and brightness are kept.
	/// </summary>
	public void SetBloodColor()
	{
		float hue = HSBColor.FromColor(SkinManager.instance.skin.bloodColor).h;
		
		SetOneBloodColor("water", "_BloodColorTop", hue);
		SetOneBloodColor("water", "_BloodColorBottom", hue);
		SetOneBloodColor("water", "_BloodColorGradiend1", hue);
		SetOneBloodColor("water", "_BloodColorGradiend2", hue);	
		SetOneBloodColor("water", "_BloodColorTop2", hue);
		SetOneBloodColor("water", "_BloodColorBottom2", hue);

		SetOneBloodColor("border0", "_BloodColorTop", hue);
		SetOneBloodColor("border0", "_BloodColorBottom", hue);

		SetOneBloodColor("border1", "_BloodColor", hue);
	}

	/// <summary>
	/// Reads the color from the material chosen by _type, swaps in the hue through HSBColor and
	/// writes the color back to the same material; any _type other than water, border0 or border1
	/// changes nothing.
	/// </summary>
	void SetOneBloodColor(string _type, string _name, float _hue)
	{
		Color tempColor = new Color();
		
		if (_type == "water")
		{
			tempColor = m_waterMaterial.GetColor(_name);
		}
		if (_type == "border0")
		{
			tempColor = m_borderMaterial1.GetColor(_name);
		}
		if (_type == "border1")
		{
			tempColor = m_borderMaterial2.GetColor(_name);
		}
		HSBColor tempHSB = HSBColor.FromColor(tempColor);
		tempHSB.h = _hue;
		tempColor = tempHSB.ToColor();

		if (_type == "water")
		{
			m_waterMaterial.SetColor(_name, tempColor);
		}
		if (_type == "border0")
		{
			m_borderMaterial1.SetColor(_name, tempColor);
		}
		if (_type == "border1")
		{
			m_borderMaterial2.SetColor(_name, tempColor);
		}
	}

}
