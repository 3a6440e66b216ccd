/*
 * Steps a text field through a fixed list of strings. Left and Right move one place and either
 * wrap at the ends when loop is set or stop there.
 */
using UnityEngine;
using TMPro;

public class Scroller : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textObj;
    [SerializeField]
    private string[] texts;
    public int current;
    public bool loop;
    [SerializeField]
    private AudioSource sound;

    // Start is called before the first frame update
    void Start()
    {
        textObj.text = texts[current];
    }

    public void Left(){
        sound.Play();
        if(current == 0 && loop){
            current = texts.Length -1;
        }
        else if(current == 0){
            // At an end without loop, the sound still plays but the text does not change.
            return;
        }
        else{
            current--;
        }
        textObj.text = texts[current];
        return;
    }
    public void Right(){
        sound.Play();
        if(current == texts.Length - 1 && loop){
            current = 0;
        }
        else if(current == texts.Length - 1){
            return;
        }
        else{
            current++;
        }
        textObj.text = texts[current];
        return;
    }

    public void SetScroller(int setTo){
        // Only the upper bound is checked, so callers must pass a non-negative index.
        if(setTo >= texts.Length){
            return;
        }
        current = setTo;
        textObj.text = texts[current];
    }
}
