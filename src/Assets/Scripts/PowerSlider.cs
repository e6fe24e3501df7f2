/*
 * Swaps the battery image between on and off sprites, showing the on sprite when the slider is at
 * 100 or more and the off sprite below. lastValue caches the slider so the sprite is reassigned
 * only on frames when the value has changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class PowerSlider : MonoBehaviour
{
    public Sprite batteryOnSprite;
    public Sprite batteryOffSprite;
    public GameObject batteryObject;
    private Slider slider;
    private Image batteryImage;
    public float lastValue;
	
	public PowerSlider ()
	{
	}

	public virtual void Start ()
	{
        slider = (Slider)gameObject.GetComponent("Slider");
        batteryImage = (Image)batteryObject.GetComponent("Image");
        lastValue = slider.value;
	}

	public virtual void Update ()
	{
        if (lastValue != slider.value)
        {
            lastValue = slider.value;
            if (slider.value >= 100)
            {
                batteryImage.sprite = batteryOnSprite;
            }
            else
            {
                batteryImage.sprite = batteryOffSprite;
            }
        }
	}
	public virtual void Main ()
	{
	}
}
