using UnityEngine;
using UnityEngine.UI;
 
public class LoadTextAnim : MonoBehaviour
{
    private string Loadtext = "CYRONIA VISION is trying to load";
    private float shotIndex;
 
    void Start()
    {
        GetComponent<Text>().text = Loadtext;
    }
 
    void Update()
    {
        shotIndex += Time.deltaTime;
        // Each half-second band adds one dot, e.g. 1.2 seconds in gives two dots.
        if(shotIndex > 0 && shotIndex < 0.5f)
        {
            GetComponent<Text>().text = Loadtext;
        }
        else if(shotIndex >= 0.5f && shotIndex < 1.0f)
        {
            GetComponent<Text>().text =Loadtext+".";
        }
        else if(shotIndex >= 1.0f && shotIndex < 1.5f)
        {
            GetComponent<Text>().text =Loadtext+"..";
        }
        else if(shotIndex >= 1.5f && shotIndex < 2f)
        {
            GetComponent<Text>().text =Loadtext+"...";
        } 
        else if(shotIndex >= 2f){
            // The reset frame shows no change, and the next frame lands in the first band,
            // restarting the cycle.
            shotIndex = 0;  
        }
    }
}
