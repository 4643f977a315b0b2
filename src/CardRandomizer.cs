using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every card must share the parent of the first card, because only that parent is checked before
/// reordering.
/// </summary>
public class CardRandomizer : MonoBehaviour
{
    [Tooltip("List of all card objects in the grid that should be randomized")]
    public List<GameObject> cardObjects = new List<GameObject>();

    [Tooltip("Should the cards be randomized on start?")]
    public bool randomizeOnStart = true;

    private void Start()
    {
        if (randomizeOnStart)
        {
            RandomizeCardPositions();
        }
    }

    /// <summary>
    /// Only sibling order changes, so the parent's layout group (if any) moves the cards. Positions
    /// set by hand would not follow the new order.
    /// </summary>
    public void RandomizeCardPositions()
    {
        if (cardObjects == null || cardObjects.Count == 0)
        {
            Debug.LogWarning("No cards assigned to randomize!");
            return;
        }

        // Get the parent transform of the cards to maintain grid alignment
        if (cardObjects[0].transform.parent == null)
        {
            Debug.LogError("Cards must have a parent transform (grid)!");
            return;
        }

        // Fisher-Yates shuffle to randomize the cards
        ShuffleList(cardObjects);

        // Apply new positions without changing the grid structure
        for (int i = 0; i < cardObjects.Count; i++)
        {
            // Simply reorder the siblings without changing positions
            cardObjects[i].transform.SetSiblingIndex(i);
        }

        Debug.Log($"Randomized {cardObjects.Count} cards in the grid.");
    }

    private void ShuffleList<T>(List<T> list)
    {
        int n = list.Count;
        for (int i = 0; i < n; i++)
        {
            // Inside-out Fisher-Yates: r is drawn from [i, n-1] because the int overload of
            // Random.Range excludes its maximum. With n = 4 and i = 1, r falls in 1..3.
            int r = i + UnityEngine.Random.Range(0, n - i);
            T temp = list[r];
            list[r] = list[i];
            list[i] = temp;
        }
    }

    public void RandomizeCards()
    {
        RandomizeCardPositions();
    }
}
