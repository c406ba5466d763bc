/*
 * Adds coins to the running total kept in PlayerPrefs under Coins and shows the new total.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsController : MonoBehaviour
{
    public Text CoinsText;

    public void Add_Coins(int amount)
    {
        int totalCoins = PlayerPrefs.GetInt("Coins") + amount;
        PlayerPrefs.SetInt("Coins", totalCoins);
        CoinsText.text = totalCoins.ToString();
    }
}
