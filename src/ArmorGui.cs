/*
 * Shows the top half of the tracked health as armor. Each frame, health above MaxHealth/2 becomes
 * the armor value, which is drawn as a fill and as "armor|cap".
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmorGui : MonoBehaviour
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private RectTransform Slider;

	private Image image;

	private float realx;

	private float armor;

	private float max;

	private void Start()
	{
		this.realx = this.Slider.sizeDelta.x;
		this.image = this.Slider.GetComponent<Image>();
	}

	public void Set()
	{
		this.image.fillAmount = this.armor / (this.max / 2f);
		this.text.text = Mathf.RoundToInt(this.armor) + "|" + this.max / 2f;
	}

	private void Update()
	{
		if (HealthGui.characterHealth)
		{
			this.max = HealthGui.characterHealth.MaxHealth;
			// Example: MaxHealth 200 and Health 150 give armor 50, fill 0.5 and text "50|100".
			// Health 80 gives -20, which is clamped to 0.
			this.armor = HealthGui.characterHealth.Health - this.max / 2f;
			if (this.armor < 0f)
			{
				this.armor = 0f;
			}
			this.Set();
		}
	}
}
