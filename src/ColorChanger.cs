using UnityEngine;
using TMPro; //Library for TextMeshPro
using System.Collections; // This is required to use IEnumerator

/// <summary>
/// RequireComponent adds the text component when this script is added, so GetComponent in Awake
/// normally finds it.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))] //Makes sure this script is attatched to a TextMeshProUGUI Object
public class ColorChanger : MonoBehaviour
{
    [Header("Color Settings")]
    public Color[] colors = new Color[] { Color.red, Color.green, Color.blue }; //Array that holds the colors that the text will cycle through
    public float interval = 1f; //Time intervarl in between color cange
    
    private TextMeshProUGUI text;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        if (text == null)
        {
            Debug.LogError("TextMeshProUGUI component not found on this GameObject!");
        }
    }

    void Start()
    {
        // An empty colour array would make the modulo below divide by zero, so the coroutine only
        // starts when there is at least one colour.
        if (text != null && colors.Length > 0)
        {
            StartCoroutine(ChangeColor());
        }
        else
        {
            Debug.LogWarning("ColorChanger: Missing text reference or color array is empty.");
        }
    }

    IEnumerator ChangeColor() // This method is a Coroutine, which allows us to pause and resume at specific intervals.
    {
        int i = 0;
        while (true)
        {
            // The modulo wraps the index, so three colours cycle 0, 1, 2, 0 and so on.
            text.color = colors[i % colors.Length];
            i++;
            // An interval of zero or less still waits one frame per colour.
            yield return new WaitForSeconds(interval); // Loop while it waits for the set interval before continuing
        }
    }
}
