/*
 * Lets the player change a blur amount on this object's material by holding the Up or Down button,
 * keeping it between 0 and 20 and printing it on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour
{
    private float value;

    // Use this for initialization
    void Start ()
    {
        value = 0;
        transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (Input.GetButton("Up"))
        {
            value += Time.deltaTime;
            if (value > 20)
            {
                value = 20;
            }
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
        else if (Input.GetButton("Down"))
        {
            // Since value is at most 20, the remainder leaves the difference unchanged; only the
            // check below stops it going under 0.
            value = (value - Time.deltaTime) % 20;
            if (value <0)
            {
                value = 0;
            }
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
    }
    void OnGUI()
    {
        GUI.TextArea(new Rect(10, 10, 200, 50), ("Press the 'Up' and 'Down' arrows \n" +
            "to interact with the blur plane\n" +
            "Current value: " + value));
    }
}
