/*
 * Shows one UI panel at a time: every listed panel is turned off before the requested one is
 * turned on and remembered, so it can later be hidden on its own.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    public GameObject[] allPanels;
    private GameObject currentPanel;

    public void ShowPanel(GameObject panelToShow)
    {
        // Hide all panels first
        foreach (GameObject panel in allPanels)
        {
            panel.SetActive(false);
        }
        
        // Show the requested panel
        panelToShow.SetActive(true);
        currentPanel = panelToShow;
    }

    public void HideCurrentPanel()
    {
        if (currentPanel != null)
        {
            currentPanel.SetActive(false);
            currentPanel = null;
        }
    }
}
