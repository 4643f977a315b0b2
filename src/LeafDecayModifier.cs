using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slowly fades each card's back face while it shows, and returns the card to full opacity when the
/// front shows.
/// </summary>
public class LeafDecayModifier : MonoBehaviour
{
    [Header("Decay Settings")]
    [Tooltip("How fast the cards fade (lower = slower)")]
    public float decaySpeed = 0.5f;
    
    [Tooltip("Minimum opacity before stopping the decay (0-1)")]
    public float minimumOpacity = 0.2f;
    
    // Dictionary to keep track of opacity levels
    private Dictionary<int, float> backSpriteOpacities = new Dictionary<int, float>();
    
    void Start()
    {
        // Subscribe to card flipped event from the Flipper class
        Flipper.OnCardFlipped += OnCardFlipped;
    }
    
    private void OnDestroy()
    {
        // Unsubscribe from event to prevent memory leaks
        Flipper.OnCardFlipped -= OnCardFlipped;
    }
    
    void Update()
    {
        // Update the opacity of every card in the scene
        foreach(Flipper flipper in FindObjectsByType<Flipper>(FindObjectsSortMode.None))
        {
            if(flipper == null) continue;
            
            Image cardImage = flipper.GetComponent<Image>();
            if(cardImage == null || cardImage.sprite == null) continue;
            
            // The instance ID is used as the key, not cardID, because the two cards of a pair
            // share a cardID but need their own opacity.
            int id = flipper.GetInstanceID();
            
            // Initialize the opacity if this is a new card
            if (!backSpriteOpacities.ContainsKey(id))
            {
                backSpriteOpacities[id] = 1f;
            }
            
            // If back sprite is showing, reduce its opacity
            if(cardImage.sprite == flipper.backSprite)
            {
                // Get current opacity
                float currentOpacity = backSpriteOpacities[id];
                
                // Reduce opacity gradually
                float newOpacity = Mathf.Max(minimumOpacity, currentOpacity - decaySpeed * Time.deltaTime);
                
                // Store the new opacity
                backSpriteOpacities[id] = newOpacity;
                
                // Apply the opacity
                cardImage.color = new Color(1f, 1f, 1f, newOpacity);
            }
            else // Front sprite is visible, reset opacity to full
            {
                // The stored opacity is not reset here, so a card that shows its back again
                // continues from its faded value.
                cardImage.color = Color.white;
            }
        }
    }
    
    private void OnCardFlipped(int cardID)
    {
        // This method is called when any card is flipped
        // No need to do anything here as our Update method handles the opacity
    }
}
