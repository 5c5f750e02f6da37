/*
 * Reacts to the red car's 2D trigger hits. A red circle is hidden with the circle sound and adds
 * one point. A red cube is hidden, the explosion is moved to its spot, switched on and played, and
 * GameScript's game-over flag is raised.
 */
using UnityEngine;

public class RedCarScript : MonoBehaviour
{
    public ParticleSystem redExplosion;
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "redcircle")
        {
            SoundManagerScript.circleAudioSource.Play();
            col.gameObject.SetActive(false);
            GameScript.score++;
        }

        if(col.gameObject.tag == "redcube")
        {
            SoundManagerScript.cubeHitAudioSource.Play();
            col.gameObject.SetActive(false);
            redExplosion.gameObject.transform.position = col.gameObject.transform.position;
            redExplosion.gameObject.SetActive(true);
            redExplosion.Play();

            GameScript.isGameOver = true;
        }
    }
}
