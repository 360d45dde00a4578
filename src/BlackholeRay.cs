/*
 * Drives one rotating ray of the level-2 black hole. While turned on, each frame it casts along
 * the ray's local x axis, stretches the ray art to the first wall it meets, and moves the particle
 * holder to that point, turned by the wall's normal. It then rotates the ray by 5 degrees per
 * second. TurnOn and TurnOff switch the animation, the light dot and the trail together.
 */
using UnityEngine;

public class BlackholeRay : MonoBehaviour 
{
    private GameObject   m_particles_holder;
    private GameObject   m_lightDot;

    private ParticleSystem m_particles_1;
    private ParticleSystem m_particles_2;

    private ParticleSystem m_trail;

    private const float m_speed = 5.0f;
    private float       m_baseRotation;

    private bool        m_on;

    private Disco       m_disco;

    private GameObject  m_ray;

    private Animator    m_anim;

	void Awake () 
    {
       
        // Kept so ResetForPlayMode can restore the starting angle.
        m_baseRotation      = transform.eulerAngles.z;

        DontDestroyOnLoad(this);

        m_particles_holder = transform.Find("part_holder").gameObject;

        m_trail            = transform.Find("trail").GetComponent<ParticleSystem>();

        m_particles_1      = m_particles_holder.transform.Find("part").GetComponent <ParticleSystem>();
        m_particles_2      = m_particles_holder.transform.Find("part_2").GetComponent <ParticleSystem>();

        m_ray              = transform.Find("ray_art").gameObject;

        m_anim             = m_ray.GetComponent<Animator>();

        m_lightDot         = m_particles_holder.transform.Find("light_dot").gameObject;


        // Rays start off; Blackhole turns them on only during a level-2 attack.
        TurnOff();
    }
	
	void Update () 
    {
        if(!m_on)
        {
            return;
        }

        SetupVertices();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, transform.eulerAngles.z + m_speed*Time.deltaTime);
    }

    private void SetupVertices()
    {
        Vector2       ray;
        ray           = transform.TransformVector(new Vector2(1.0f, 0.0f));

        Collider2D c;

        RaycastHit2D[] hits;
        // Casts up to 20 units along the ray's direction in world space.
        hits          = Physics2D.RaycastAll(transform.position, ray, 20.0f);

        float angle   = 0.0f;
        float dist    = 0.0f;

        if(hits.Length > 0)
        {
            for(int i = 0; i < hits.Length; i++)
            {
                c    = hits[i].collider;

                // Only colliders tagged as walls stop the ray, and objects named block(Clone) are
                // passed through; the first matching hit in the array ends the loop.
                if(c.gameObject.tag == "walls" || c.gameObject.tag == "wallsForDisco") 
                {
                    if(c.gameObject.name != "block(Clone)")
                    {
                        dist   = hits[i].distance;
                        Vector3 normal = transform.InverseTransformVector(hits[i].normal);

                        // A normal with a y part plays the second particle system and one with an
                        // x part plays the first; a diagonal normal runs both checks and ends with
                        // the first one playing.
                        if(hits[i].normal.y != 0.0f)
                        {
                            if(m_particles_1.isPlaying)
                            {
                                m_particles_1.Stop();
                            }
                            if(m_particles_2.isStopped)
                            {
                                m_particles_2.Play();
                            }
                        }

                        if(hits[i].normal.x != 0.0f)
                        {
                            if(m_particles_1.isStopped)
                            {
                                m_particles_1.Play();
                            }
                            if(m_particles_2.isPlaying)
                            {
                                m_particles_2.Stop();
                            }
                        }
                        angle  = LightingSegment.GetAngle(normal);
                        break;
                    }
                }
            }
        }

        float totalAngle   = angle + transform.eulerAngles.z - 90.0f;

        m_particles_holder.transform.eulerAngles = new Vector3(0.0f, 0.0f, totalAngle);

        // With no wall hit, dist and angle stay zero, so the ray art is scaled to zero length and
        // the particles sit at the ray's origin.
        Vector2 rayEnd  = ray * dist;
        rayEnd.x       += transform.position.x;
        rayEnd.y       += transform.position.y;

        m_ray.transform.localScale = new Vector3(dist, m_ray.transform.localScale.y, m_ray.transform.localScale.z);

        m_particles_holder.transform.position = rayEnd;
    }

    public void ResetForPlayMode()
    {
        transform.eulerAngles = new Vector3(0.0f, 0.0f, m_baseRotation);
    }

    public void TurnOn()
    {
        m_anim.SetBool("active", true);
        m_lightDot.SetActive(true);

        m_on         = true;
  
        if(m_trail && m_trail.isStopped)
        {
            m_trail.Play();
        }
    }

    public void TurnOff()
    {
        m_anim.SetBool("active", false);
        m_lightDot.SetActive(false);

        m_on = false;

        if(m_trail && m_trail.isPlaying)
        {
            m_trail.Stop();
        }
    }
}
