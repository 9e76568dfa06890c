/*
 * Opens the shop popup when the assigned button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyChipsController : MonoBehaviour
{
    public Button button;

    void Start()
    {
        button.onClick.AddListener(BuyChips);
    }

    private void BuyChips()
    {
        Nav.ShowPopup(Popups.SHOP);
    }
}
