/*
 * Fills two text boards. board1 shows the speed and wrong-way messages that other scripts set
 * directly, and board2 shows a fixed-length list of recent messages. AddInfo pushes a message onto
 * the front, shifts older ones back and drops the last one when the list is full. Update schedules
 * RemoveLast so that the oldest entry clears three seconds later, one entry at a time.
 */
using UnityEngine;
using TMPro;

public class InfoBoard : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI[] board1;
    [SerializeField]
    private TextMeshProUGUI[] board2;

    public string speedInfo;
    public string wrongWayInfo;
    private string[] informations;
    private bool rmLastInvoked;

    // Start is called before the first frame update
    void Start()
    {
        informations = new string[board2.Length];
    }

    void Update(){
        if(!rmLastInvoked){
            for(int i = informations.Length - 1; i >= 0; i--){
                if(informations[i] != null){
                    // rmLastInvoked keeps only one removal pending at a time. RemoveLast clears
                    // it, so the next entry gets its own three seconds.
                    Invoke("RemoveLast", 3f);
                    rmLastInvoked = true;
                    break;
                }
            }
        }
        int boardItems = 0;

        board1[0].text = "";
        board1[1].text = "";
        if(speedInfo != null){
            board1[boardItems].text = speedInfo;
            boardItems++;
        }
        if(wrongWayInfo != null){
            // With no speed message, the wrong-way text moves up to the first slot.
            board1[boardItems].text = wrongWayInfo;
        }

        for(int i = 0; i < board2.Length; i++){
            board2[i].text = informations[i] == null ? "" : informations[i];
        }
    }
    public void AddInfo(string info){
        for(int i = informations.Length - 2; i >= 0; i--){
            informations[i + 1] = informations[i];
        }
        informations[0] = info;
    }
    public void RemoveAll(){
        for(int i = informations.Length - 1; i >= 0; i--){
            informations[i] = null;
        }
        speedInfo = null;
        wrongWayInfo = null;
    }

    private void RemoveLast(){
        rmLastInvoked = false;
        for(int i = informations.Length - 1; i >= 0; i--){
            if(informations[i] != null){
                informations[i] = null;
                break;
            }
        }
    }
}
