/*
 * Flips the text box between active and inactive each time the tutorial button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialToggle : MonoBehaviour
{
    public Button tutorialButton;
    public GameObject textBox;

    void Start()
    {
        tutorialButton.onClick.AddListener(ToggleTextBox);
    }

    void ToggleTextBox()
    {
        textBox.SetActive(!textBox.activeSelf);
    }
}
