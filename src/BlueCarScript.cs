/*
 * Reacts to the blue car's 2D trigger hits. A blue circle is hidden and adds one point to the
 * shared score. A blue cube is hidden, the explosion is moved to the cube's spot, switched on and
 * played, and GameScript's game-over flag is raised.
 */
using UnityEngine;

public class BlueCarScript : MonoBehaviour
{
    public ParticleSystem blueExplosion;
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "bluecircle")
        {
            SoundManagerScript.cubeAudioSource.Play();
            col.gameObject.SetActive(false);
            GameScript.score++;
        }

        if(col.gameObject.tag == "bluecube")
        {
            SoundManagerScript.cubeHitAudioSource.Play();
            col.gameObject.SetActive(false);
            blueExplosion.gameObject.transform.position = col.gameObject.transform.position;
            blueExplosion.gameObject.SetActive(true);
            blueExplosion.Play();

            GameScript.isGameOver = true;
        }
    }
}
