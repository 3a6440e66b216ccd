/*
 * Keeps an on flag and shows onImage or offImage on the button to match it. OnClick flips the
 * flag, and SetToggle sets it directly, as when GameDataSaver restores a saved value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomToggle : MonoBehaviour
{
    public bool on;
    [SerializeField]
    private Sprite onImage;
    [SerializeField]
    private Sprite offImage;
    [SerializeField]
    private Image button;

    public void OnClick()
    {
        on = !on;
        if (on)
        {
            button.sprite = onImage;
        }
        else
        {
            button.sprite = offImage;
        }
    }

     public void SetToggle(bool value)
    {
        on = value;
        if (on)
        {
            button.sprite = onImage;
        }
        else
        {
            button.sprite = offImage;
        }
    }

}
