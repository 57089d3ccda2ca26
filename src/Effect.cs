/*
 * Starts and stops the fire, rain and snow particle systems, each found by a fixed scene object
 * name. Start methods return early if the system is already playing, so a repeated start keeps the
 * current settings. Stop methods skip a missing object and clear live particles.
 */
using UnityEngine;

/// <summary>
/// エフェクト
/// </summary>
public class Effect
{
	/// <summary>
	/// Stop this instance.
	/// </summary>
	public static void Stop()
	{
		// Each stop call tolerates a missing scene object, so this can run whether or not all
		// three effects exist.
		FireStop();
		SnowStop();
		RainStop();
	}

	/// <summary>
	/// 火の粉エフェクト「開」
	/// </summary>
	public static void FireStart()
	{
		var go = GameObject.Find("EffectFire");
		var fire = go.GetComponent<ParticleSystem>();

		// 既に実行中
		if(fire.isPlaying) return;

		fire.Play();
	}

	/// <summary>
	/// 火の粉エフェクト「閉」
	/// </summary>
	public static void FireStop()
	{

		var go = GameObject.Find("EffectFire");
		if(go != null)
		{
			var fire = go.GetComponent<ParticleSystem>();
			fire.Stop();
			// Clear removes particles already emitted, which Stop alone lets finish their
			// lifetime.
			fire.Clear();
		}
	}

	/// <summary>
	/// 雨エフェクト「開」
	/// </summary>
	public static void RainStart(float emission ,float speed)
	{
		var go = GameObject.Find("EffectRain");
		var rain = go.GetComponent<ParticleSystem>();

		// 既に実行中
		if(rain.isPlaying) return;

		// Rate and fall speed are applied only on a fresh start, since a playing system returned
		// above. New values therefore need RainStop first.
		var em = rain.emission;
		em.rateOverTime = emission;
		
		var main = rain.main;
		main.startSpeed = speed;

		rain.Play();
	}

	/// <summary>
	/// 雨エフェクト「閉」
	/// </summary>
	public static void RainStop()
	{
		var go = GameObject.Find("EffectRain");
		if(go != null)
		{
			var rain = go.GetComponent<ParticleSystem>();
			rain.Stop();
			rain.Clear();
		}
	}

	/// <summary>
	/// 雪エフェクト「開」
	/// </summary>
	public static void SnowStart()
	{
		var go = GameObject.Find("EffectSnow");
		var snow = go.GetComponent<ParticleSystem>();

		// 既に実行中
		if(snow.isPlaying) return;

		snow.Play();
	}

	/// <summary>
	/// 雪エフェクト「閉」
	/// </summary>
	public static void SnowStop()
	{

		var go = GameObject.Find("EffectSnow");
		if(go != null)
		{
			var snow = go.GetComponent<ParticleSystem>();
			snow.Stop();
			snow.Clear();
		}
	}
}
