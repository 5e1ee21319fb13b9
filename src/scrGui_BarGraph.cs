/*
 * Drives a slider bar that shows a value clamped to a range, with heading and value text when
 * detailed. Setting CurrValue clamps and normalizes the value and shows the bar. Detailed shows or
 * hides the label objects. Disable blanks the labels and hides the bar. Awake applies initValue.
 */
using UnityEngine;

public class scrGui_BarGraph : MonoBehaviour 
{
	public UILabel 		headingLabel;
	public UILabel 		valueLabel;
	public I18nUILabelPrefixSuffix valuePrefixSuffixLabel;
	public string 		heading;
	public float 		rangeMax;
	public float 		rangeMin;
	public float 		initValue;
	protected float 	_currValue;
	public bool 		detailed;				// show more information

	public UISlider 	guiBar;
	protected float 	barWidth;
	
	public float CurrValue 
	{ 
		get{ return _currValue; }
		set
		{
			_currValue = value;
			_currValue = Mathf.Clamp(_currValue, rangeMin, rangeMax);
			guiBar.gameObject.SetActive(true);
			// Maps the value onto the slider's 0–1 range; for example, a range of 10–50 with 30
			// gives 0.5, and 70 clamps to 50 and gives 1.
			guiBar.sliderValue = (_currValue - rangeMin) / (rangeMax - rangeMin);
			// Text is refreshed only while detailed, so after Detailed is turned on, the labels
			// keep their old text until the next set.
			if (detailed)
			{
				if (headingLabel != null)
					headingLabel.text = heading;
				if (valueLabel != null)
					valueLabel.text = _currValue + "/" + rangeMax;
				if (valuePrefixSuffixLabel != null)
					valuePrefixSuffixLabel.Text = _currValue + "/" + rangeMax;
			}
		}
	}
	
	public bool Detailed
	{
		get { return detailed; }
		set 
		{ 
			detailed = value; 
			
			if (headingLabel != null)
				headingLabel.gameObject.SetActive(detailed);
			if (valueLabel != null)
				valueLabel.gameObject.SetActive(detailed);
			if (valuePrefixSuffixLabel != null)
				valuePrefixSuffixLabel.gameObject.SetActive(detailed);
		}
	}

    /// <summary>
    /// Clear the labels and hide the bar
    /// </summary>
    public void Disable()
    {
        if (detailed)
        {
            if (headingLabel != null)
                headingLabel.text = string.Empty;
            if (valueLabel != null)
                valueLabel.text = string.Empty;
            if (valuePrefixSuffixLabel != null)
                valuePrefixSuffixLabel.Text = string.Empty;
        }
        if (guiBar != null)
            guiBar.gameObject.SetActive(false);
    }
	
	void Awake()
	{
		CurrValue = initValue;
	}
}
