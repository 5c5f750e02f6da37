/*
 * Ends the game when a red or blue circle enters this trigger. It plays the miss sound, raises
 * GameScript's game-over flag and pulses the circle four times. The circle is left active, so it
 * is not returned to the pool here.
 */
using UnityEngine;

using DG.Tweening;

public class SensorMissedCircle : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "redcircle")
        {
            SoundManagerScript.missedAudioSource.Play();
            GameScript.isGameOver = true;
            col.gameObject.transform.DOPunchScale(new Vector3(0.21f, 0.21f, 0.0f), 0.5f, 5, 0.5f).SetLoops(4, LoopType.Yoyo);
        }

        if(col.gameObject.tag == "bluecircle")
        {
            SoundManagerScript.missedAudioSource.Play();
            GameScript.isGameOver = true;
            col.gameObject.transform.DOPunchScale(new Vector3(0.21f, 0.21f, 0.0f), 0.5f, 5, 0.5f).SetLoops(4, LoopType.Yoyo);
        }
    }
}
