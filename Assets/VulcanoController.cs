/*
 * Drives the volcano's particle effects as a countdown of playable days. Each day grows the
 * emitters' max sizes in proportion to the days passed, makes the smoke more opaque and shifts the
 * core tint toward red. Once the days passed exceed the total, it enables the repeating explosion.
 * Awake reads the day count and starting tints and works out per-day steps; ResetErupting restores
 * the sizes and stored tints. Progression can be turned off by the game configuration or by
 * HideProgression.
 */
using UnityEngine;

public class VulcanoController : MonoBehaviour {

	int maxSize = 100; // hard-coded! Each child particle system should have a max size of 100 so we can calculate the progression. 
	int totaldays = 0;
	float coloraddtoSmoke = 0;
	float coloraddtoCores = 0;
	float colorsubtractCores = 0;
	bool showProgression = true;
	Color initSmokeColor;
	Color initCoresColor;
	
    void Awake()
    {                
		this.GetComponent<RepeatedExplosion>().enabled = false;
		
        totaldays = (int)INVITE.Game.Instance.MaximumPlayableDays;
		
		// Integer arithmetic that always gives 0, but it divides by totaldays, so at least one
		// playable day is needed or Awake throws.
		transform.FindChild("smoke").particleEmitter.maxSize = maxSize*0/totaldays;
		
		Color color = transform.FindChild("smoke").GetComponent<ParticleRenderer>().material.GetColor("_TintColor");
		// The per-day step brings smoke alpha to 0.9 after totaldays days; for example, a start of
		// 0.3 over 20 days gives 0.03 a day.
		coloraddtoSmoke = (0.9f-color.a)/totaldays;
		initSmokeColor = color;
		
		color = transform.FindChild("OuterCore").GetComponent<ParticleRenderer>().material.GetColor("_TintColor");
		initCoresColor = color;
		
		// Both core steps come from OuterCore's starting red. With red 0.5 over 10 days, green and
		// blue fall by 0.05 a day and red rises by (1 - 0.05) / 10 = 0.095.
		colorsubtractCores = color.r/totaldays;
		coloraddtoCores = (1-colorsubtractCores)/totaldays;
		
		showProgression = INVITE.Game.Instance.GameConfiguration.VulcanoVisualFeedback;
    }
	
	public void StartErupting()
	{
		this.GetComponent<RepeatedExplosion>().enabled = true;
	}
	
	public void HideProgression(){
		this.showProgression = false;
	}
	
	public void DayPassed(int dayspassed)
	{
		if(!showProgression){
			return;
		}
		
        // Integer maths with day 7 of 20: smoke 100 * 7 / 20 = 35, outer core 35 / 2 = 17, inner
        // core 35 / 10 = 3.
        transform.FindChild("smoke").particleEmitter.maxSize = maxSize*dayspassed/totaldays;

		Color color = transform.FindChild("smoke").GetComponent<ParticleRenderer>().material.GetColor("_TintColor");
		// Each step adds to the current tint, so a second call for the same day applies the step
		// twice.
		color.a += coloraddtoSmoke;
		transform.FindChild("smoke").renderer.material.SetColor("_TintColor", color);
		
		color = transform.FindChild("OuterCore").renderer.material.GetColor("_TintColor");
		color.r += coloraddtoCores;
		color.b -= colorsubtractCores;
		color.g -= colorsubtractCores;
		transform.FindChild("OuterCore").renderer.material.SetColor("_TintColor", color);
		
		
		color = transform.FindChild("InnerCore").renderer.material.GetColor("_TintColor");
		color.r += coloraddtoCores;
		color.b -= colorsubtractCores;
		color.g -= colorsubtractCores;
		transform.FindChild("InnerCore").renderer.material.SetColor("_TintColor", color);
		
		
		transform.FindChild("OuterCore").particleEmitter.maxSize = maxSize*dayspassed/totaldays/2;
		transform.FindChild("InnerCore").particleEmitter.maxSize = maxSize*dayspassed/totaldays/10;
		
		// Eruption starts only once dayspassed is greater than totaldays, not equal to it. While
		// progression is hidden, the early return means no eruption is started here.
		if(dayspassed > totaldays)
		{
			StartErupting();
		}
	}
	
	public void ResetErupting()
	{
		this.GetComponent<RepeatedExplosion>().enabled = false;
		this.GetComponent<Detonator>().enabled = false;
		transform.FindChild("smoke").particleEmitter.maxSize = maxSize*0/totaldays;
		transform.FindChild("OuterCore").particleEmitter.maxSize = maxSize*0/totaldays/2;
		transform.FindChild("InnerCore").particleEmitter.maxSize = maxSize*0/totaldays/10;
		
		// InnerCore is reset to OuterCore's starting tint, because that is the only core colour
		// Awake stored.
		transform.FindChild("smoke").GetComponent<ParticleRenderer>().material.SetColor("_TintColor", initSmokeColor);
		transform.FindChild("OuterCore").GetComponent<ParticleRenderer>().material.SetColor("_TintColor", initCoresColor);
		transform.FindChild("InnerCore").GetComponent<ParticleRenderer>().material.SetColor("_TintColor", initCoresColor);
	}
}
