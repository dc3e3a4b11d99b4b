/*
 * Steps through a sprite sequence on the light object once per second, sets the public start flag
 * when the last sprite appears, and hides the light one second later.
 */
using UnityEngine;
using System.Collections;



public class TraficLight : MonoBehaviour
{
    public GameObject traficLight;
    public Sprite[] images;
    public bool start;
    int i;

    // Use this for initialization
    void Start()
    {

        StartCoroutine("Trafic");
    }

    IEnumerator Trafic()
    {

        while (true)
        {
            yield return new WaitForSeconds(1);
            // With three sprites, sprite 0 shows at 1s, sprite 1 at 2s, sprite 2 and start at 3s,
            // and the light hides at 4s.
            if (i < images.Length)
            {
             traficLight.GetComponent<SpriteRenderer>().sprite = images[i];
            }
            else
            {
                traficLight.SetActive(false);
                StopCoroutine("Trafic");
            }
            if (i == images.Length - 1)
            {
                start = true;
            }
            
            i++;
          
        }
    }

    
}
