/*
 * Draws a rectangular outline of m_sizeX by m_sizeY as a mesh and rebuilds it every frame, so
 * changes to the public size and color fields show at once; Setup fills the arrays and Draw loads
 * them into the mesh.
 */
using UnityEngine;

public class SelectionRenderer : MonoBehaviour
{
	private const int DOTS_COUNT = 8;
	
	private int m_vertCount;
	
	private Renderer m_renderer;

	public float m_sizeX = 1;
	public float m_sizeY = 1;

	private float m_offset = 0.04f;

	private Vector3[] vertices;
	private Vector3[] normals;
	private Color[] colors;
	private int[]  indexes;
	
	public Color color = new Color(1f, 1f, 1f, 1f);
	
	void Start() 
	{
		// The object starts hidden, so Update, and with it the outline, runs only once something
		// activates the object.
		gameObject.SetActive(false);

		m_renderer = GetComponent<Renderer>();
		m_renderer.sortingOrder = 5;
		m_renderer.sortingLayerName = "FX";
	}

	void Update() 
	{
		Setup();
		Draw();
	}

	private void Draw()
	{
		Mesh m = GetComponent<MeshFilter>().mesh;
		
		m.Clear();
		
		m.vertices = vertices;
		m.colors = colors;
		m.triangles = indexes;
	}

	private void Setup()
	{
		vertices = new Vector3[DOTS_COUNT];
		colors = new Color[DOTS_COUNT];
		indexes = new int[24];

		// Even indices are the outer corners and odd ones the same corners inset by m_offset,
		// going round counterclockwise.
		vertices[0] = new Vector3(0,0);
		vertices[1] = new Vector3(m_offset,m_offset);
		vertices[2] = new Vector3(m_sizeX,0);
		vertices[3] = new Vector3(m_sizeX-m_offset,m_offset);
		vertices[4] = new Vector3(m_sizeX,m_sizeY);
		vertices[5] = new Vector3(m_sizeX-m_offset,m_sizeY-m_offset);
		vertices[6] = new Vector3(0,m_sizeY);
		vertices[7] = new Vector3(m_offset,m_sizeY-m_offset);

		int index = 0;

		for(int i = 0; i < DOTS_COUNT; i++)
		{
			colors[i] = color;

			int n1 = i + 1;
			int n2 = i + 2;
			if(n1 >= DOTS_COUNT)
				n1 -= DOTS_COUNT;

			if(n2 >= DOTS_COUNT)
				n2 -= DOTS_COUNT;

			// Each triangle joins three consecutive ring vertices, wrapping past 7; odd i swaps
			// the last two so all eight face the same way, e.g. i=7 gives 7, 1, 0.
			if(i % 2 > 0)
			{
				indexes[index] = i;
				indexes[index + 1] = n2;
				indexes[index + 2] = n1;
			}
			else
			{
				indexes[index] = i;
				indexes[index + 1] = n1;
				indexes[index + 2] = n2;
			}

			index += 3;
		}
	}
}
