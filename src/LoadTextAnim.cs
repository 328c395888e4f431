/*
 * Animates a loading message on this object's Text component by appending zero to three dots,
 * cycling every two seconds of accumulated frame time.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class LoadTextAnim : MonoBehaviour
{
    private string Loadtext = "CYRONIA VISION is trying to load";
    private float elapsedTime;
 
    void Start()
    {
        GetComponent<Text>().text = Loadtext;
    }
 
    void Update()
    {
        elapsedTime += Time.deltaTime;
        if(elapsedTime > 0 && elapsedTime < 0.5f)
        {
            GetComponent<Text>().text = Loadtext;
        }
        else if(elapsedTime >= 0.5f && elapsedTime < 1.0f)
        {
            GetComponent<Text>().text =Loadtext+".";
        }
        else if(elapsedTime >= 1.0f && elapsedTime < 1.5f)
        {
            GetComponent<Text>().text =Loadtext+"..";
        }
        else if(elapsedTime >= 1.5f && elapsedTime < 2f)
        {
            GetComponent<Text>().text =Loadtext+"...";
        } 
        else if(elapsedTime >= 2f){
            // Reset instead of subtracting 2, so that frame keeps three dots and the next frame
            // starts over with none.
            elapsedTime = 0;  
        }
    }
}
