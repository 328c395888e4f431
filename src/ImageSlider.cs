/*
 * Shows SliderValue against MaxValue as an image fill and a percentage label; sets are ignored
 * unless MaxValue is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageSlider : MonoBehaviour
{
    public Text SliderText;
    public float MaxValue;
    private float _slidervalue=0;
    public Image Area;
    public float SliderValue
    {
        get { return _slidervalue; }
        set
        {
            if (MaxValue > 0)
            {
                _slidervalue = value;
                Area.GetComponent<Image>().fillAmount = _slidervalue / MaxValue;
                // For 25 of MaxValue 200 this shows 12.5%.
                SliderText.text = ((_slidervalue/MaxValue)*100).ToString("0.0")+"%";
            }
        }
    }
 }
