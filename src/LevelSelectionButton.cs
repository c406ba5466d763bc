/*
 * Locks or unlocks one level button by switching its Button's interactable flag and showing the
 * lock image only while locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionButton : MonoBehaviour
{
    public GameObject LockImage;

    public void LockButton()
    {
        GetComponent<Button>().interactable = false;
        LockImage.SetActive(true);
    }

    public void UnlockButton()
    {
        GetComponent<Button>().interactable = true;
        LockImage.SetActive(false);
    }
}
