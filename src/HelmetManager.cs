/*
 * Holds the helmet sprites, which helmet is worn and which are unlocked. It also drives the helmet
 * visuals: the worn sprite on the door figure or the ragdoll head, the helmet knocked off as a
 * spinning, fading physics body, and an unlock pop-up on the Canvas. The first instance to run
 * Start becomes the static instance and copies its serialized lists into static lists that the
 * getters read, while later instances destroy themselves. Unlocks are kept as indices into the
 * helmet list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using MilitaryMen;

public class HelmetManager : MonoBehaviour
{

    #region Vars
    // construct a singleton type
    private static HelmetManager m_instanceSingleton = null;
    public static HelmetManager instance { get { return HelmetManager.m_instanceSingleton; } }

    [SerializeField]
    private bool m_openAllHelmets = false;

    [SerializeField]
    private int m_currentHelmet;

    [SerializeField]
    List<Sprite> m_helmetsPref = new List<Sprite>();

    [SerializeField]
    List<Sprite> m_brokenHelmetsPref = new List<Sprite>();
    
    [SerializeField]
    private GameObject m_openHatPref;

    /// <summary>
    /// Static, so every instance shares them; only the instance that wins the singleton check in
    /// Start replaces them.
    /// </summary>
    private static List<Sprite> m_helmets = new List<Sprite>();
    private static List<Sprite> m_brokenHelmets = new List<Sprite>();

    private SpriteRenderer m_helmetSpriteRenderer;

    private Animator m_openHelmetAnim;

    List<int> m_openHelmetsIndex = new List<int>();

    #endregion

    #region MonoMehodz

    private void Start()
    {
        // A duplicate returns here before copying, so it never overwrites the lists set by the
        // first instance.
        if( HelmetManager.m_instanceSingleton != null )
        {
            GameObject.Destroy( this.gameObject );
            return;
        }
        else
        {
            HelmetManager.m_instanceSingleton = this;
        }

        m_helmets = new List<Sprite>( m_helmetsPref );
        m_brokenHelmets = new List<Sprite>( m_brokenHelmetsPref );

        // Helmet 0 counts as unlocked from the start.
        m_openHelmetsIndex.Add(0);

        SetOpenHelmets();
    }

    private void Update()
    {
        // In debug builds only, H unlocks a random helmet, which may already be open.
        if(Debug.isDebugBuild)
            if( Input.GetKeyDown( KeyCode.H ) )
            {
                OpenRandomHelmet();
            }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// m_currentHelmet must be a valid index into the helmet list, or the indexer throws.
    /// </summary>
    public void SetCurrentHelmet( bool _isRagdollInDoor )
    {
        if( _isRagdollInDoor )
        {
            GameObject.Find( "GameBackground" ).transform.Find( "door" ).Find( "holder" ).Find( "border" ).Find( "body" ).Find( "GameObject" ).Find( "helmetDrop" ).gameObject.GetComponent<SpriteRenderer>().sprite = m_helmets[m_currentHelmet];
        }
        else
        {
            Game game = Game.instance;
            game.GetRagdoll().GetPartByType( BODY_PART.Head ).transform.Find( "helmet" ).Find( "staticHelmet" ).gameObject.GetComponent<SpriteRenderer>().sprite = m_helmets[m_currentHelmet];
        }
    }

    public void SelectRandomHelmet()
    {
    }

    public void SelectHelmet( int _index )
    {
        m_currentHelmet = _index;
    }

    /// <summary>
    /// Robot skins have no helmet, so nothing breaks. Otherwise the head's helmet is detached from
    /// the head, given its broken sprite, a Rigidbody2D and its collider, then spun, pushed and
    /// faded.
    /// </summary>
    public void BreakHelmet()
    {
        if( SkinManager.instance.skinType == SkinEnum.Robot ) { return; }

        Game game = Game.instance;
        GameObject helmetObj = game.GetRagdoll().GetPartByType( BODY_PART.Head ).transform.Find( "helmet" ).Find( "staticHelmet" ).gameObject;
        helmetObj.transform.parent = null;

        helmetObj.GetComponent<SpriteRenderer>().sprite = m_brokenHelmets[m_currentHelmet];

        m_helmetSpriteRenderer = helmetObj.GetComponent<SpriteRenderer>();

        Rigidbody2D rb = helmetObj.AddComponent<Rigidbody2D>();

        helmetObj.GetComponent<PolygonCollider2D>().enabled = true;

        rb.AddTorque( 5.0f );

        // The impulse is a third of the body's velocity, so a velocity of (6, -3) gives (2, -1).
        rb.AddForce( game.GetRagdoll().mainBody.rigidbody.velocity / 3f, ForceMode2D.Impulse );

        StartCoroutine( AlphaHide() );
    }

    /// <summary>
    /// After two seconds the alpha drops by 0.1 each frame, about ten frames from opaque. col keeps
    /// the last colour written; if alpha was already zero it keeps its all-zero default, so the
    /// object is still destroyed. The field is read every frame, so the fade follows the helmet
    /// broken last.
    /// </summary>
    private IEnumerator AlphaHide()
    {
        yield return new WaitForSeconds( 2.0f );

        Color col = new Color();
        while( m_helmetSpriteRenderer.color.a > 0 )
        {
            col = m_helmetSpriteRenderer.color;
            col.a -= 0.1f;

            m_helmetSpriteRenderer.color = col;

            yield return null;
        }

        if( col.a <= 0 )
        {
            Destroy( m_helmetSpriteRenderer.gameObject );
        }
    }

    public void OpenRandomHelmet()
    {

        // With int bounds the upper bound is excluded, so any list index can come up, including an
        // open one, for which OpenHelmet does nothing.
        int rand = UnityEngine.Random.Range( 0, m_helmets.Count );

        OpenHelmet( rand );
    }

    public void OpenHelmet( int _id )
    {
        // Only one pop-up at a time; a helmet opened while one is showing is opened without its
        // own.
        if( !m_openHelmetsIndex.Contains( _id ) && m_openHelmetAnim != null )
        {
            m_openHelmetsIndex.Add( _id );
        }
        // The first branch adds the id, so this check then fails. Only a new id with no pop-up
        // showing gets here, and the non-null m_openHelmetAnim set below marks the pop-up as
        // showing.
        if( !m_openHelmetsIndex.Contains( _id ) && m_openHelmetAnim == null )
        {

            GameObject curOpenHat = GameObject.Instantiate( m_openHatPref );

            curOpenHat.transform.position = new Vector3( 0, 2.8f, 0 );
            curOpenHat.transform.SetParent( GameObject.Find( "Canvas" ).transform );
            curOpenHat.transform.localScale = Vector3.one;

            GameObject curOpenIcon = curOpenHat.transform.Find( "bg" ).Find( "icon" ).gameObject;

            curOpenIcon.GetComponent<Image>().sprite = m_helmets[_id];
            curOpenIcon.GetComponent<Image>().SetNativeSize();

            curOpenIcon.transform.localScale = new Vector3( 1.5f, 1.5f, 1.0f );

            // Offsets the icon by its native size times the 1.5 scale: half the width left, half
            // the height up, less the back panel's y. A 100 by 80 icon with the back at y 20 ends
            // at (-75, 40).
            Vector2 iconSize = curOpenIcon.GetComponent<RectTransform>().sizeDelta;
            Vector3 iconPos = iconSize;
            iconPos.x /= -2f;
            iconPos.y /= 2f;
            iconPos.z = 0;

            iconPos.x *= curOpenIcon.transform.localScale.x;
            iconPos.y *= curOpenIcon.transform.localScale.y;

            iconPos.y -= curOpenHat.transform.Find( "bg" ).Find( "back" ).GetComponent<RectTransform>().anchoredPosition.y;

            curOpenIcon.GetComponent<RectTransform>().anchoredPosition = iconPos;

            m_openHelmetAnim = curOpenHat.GetComponent<Animator>();

            m_openHelmetsIndex.Add( _id );

            StartCoroutine( HideOpenHelmet() );

        }
    }

    /// <summary>
    /// Clearing the field at the end lets the next unlock show its own pop-up.
    /// </summary>
    private IEnumerator HideOpenHelmet()
    {
        yield return new WaitForSeconds( 1.0f ); // open time

        m_openHelmetAnim.SetTrigger( "hide" );

        yield return new WaitForSeconds( 1.0f ); // hide time

        GameObject.Destroy( m_openHelmetAnim.gameObject );
        m_openHelmetAnim = null;
    }

    /// <summary>
    /// Stopping coroutines midway would leave the pop-up up, so it goes here, which clears the way
    /// for the next unlock.
    /// </summary>
    public void RemoveCoroutines()
    {
        // This also stops an AlphaHide fade, which leaves a broken helmet at its current alpha.
        StopAllCoroutines();
        if( m_openHelmetAnim != null )
        {
            GameObject.Destroy( m_openHelmetAnim.gameObject );
            m_openHelmetAnim = null;
        }
    }

    private void SetOpenHelmets()
    {
    }

    #endregion

    #region Getters and Setters

    public int currentHelmet
    {
        get
        {
            return this.m_currentHelmet;
        }
    }

    /// <summary>
    /// Applies the choice to the ragdoll head, not to the door figure.
    /// </summary>
    public void SetHelmet( int _id )
    {
        this.m_currentHelmet = _id;
        SetCurrentHelmet( false );
    }

    /// <summary>
    /// The ragdoll is checked for null but the door path is not, so that object chain must exist in
    /// the scene.
    /// </summary>
    public void SetHelmetShowing()
    {
        Game game = Game.instance;

        //fixed for robot - helmets dont shows
        if( SkinManager.instance.skinType == SkinEnum.Robot )
        {
            GameObject.Find( "GameBackground" ).transform.Find( "door" ).Find( "holder" ).Find( "border" ).Find( "body" ).Find( "GameObject" ).Find( "helmetDrop" ).gameObject.SetActive( false );

            if( game.GetRagdoll() != null )
            {
                game.GetRagdoll().GetPartByType( BODY_PART.Head ).transform.Find( "helmet" ).Find( "staticHelmet" ).gameObject.SetActive( false );
            }
        }
        else
        {
            GameObject.Find( "GameBackground" ).transform.Find( "door" ).Find( "holder" ).Find( "border" ).Find( "body" ).Find( "GameObject" ).Find( "helmetDrop" ).gameObject.SetActive( true );

            if( game.GetRagdoll() != null )
            {
                game.GetRagdoll().GetPartByType( BODY_PART.Head ).transform.Find( "helmet" ).Find( "staticHelmet" ).gameObject.SetActive( true );
            }
        }
    }
    public Sprite GetHelmetImg(int _id)
    {
        return HelmetManager.m_helmets[_id];
    }

    public int HelmetsCount
    {
        get
        {
            return HelmetManager.m_helmets.Count;
        }
    }

    /// <summary>
    /// When m_openAllHelmets is set, every id is reported open and the list is not read.
    /// </summary>
    public bool IsHelmetOpen( int _id )
    {
        if( m_openAllHelmets )
        {
            return true;
        }
        else
        {
            return m_openHelmetsIndex.IndexOf( _id ) > -1 ? true : false;
        }
    }
    #endregion

}
