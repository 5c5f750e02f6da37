/*
 * Deactivates any red or blue circle or cube that enters this trigger. Because the pool hands out
 * only inactive objects, this frees them for NewObjectPoolingScript to reuse.
 */
using UnityEngine;

public class BottomGroundScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.gameObject.tag == "redcircle")
        {
            col.gameObject.SetActive(false);
        }

        if(col.gameObject.tag == "bluecircle")
        {
            col.gameObject.SetActive(false);
        }

        if(col.gameObject.tag == "redcube")
        {
            col.gameObject.SetActive(false);
        }

        if(col.gameObject.tag == "bluecube")
        {
            col.gameObject.SetActive(false);
        }
    }

}
